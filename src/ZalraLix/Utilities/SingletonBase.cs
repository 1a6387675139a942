namespace ZalraLix.Utilities
{
   /// <summary>
   /// Base of classes with a single shared instance; T is the deriving class itself.
   /// </summary>
   public abstract class SingletonBase<T> where T : SingletonBase<T>
   {
   }
}
