/// <summary>
/// An Effect2 subclass with nothing beyond an empty constructor.
/// </summary>
class EmptyNode : Effect2
{
  public EmptyNode()
  {
  }
}
