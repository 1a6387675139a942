using ZalraLixShared.Events;
using ZalraLix.UI.GenericUI;

namespace ZalraLix.UI
{
    /// <summary>
    /// A 3D rotation control that can hold and modify X, Y and Z rotation values.
    /// </summary>
    public class Rotation3BindedUC : BindedUserControl<SlimEngine.Rotation3>
    {
        public override SlimEngine.Rotation3 Value
        {
            get { return default(SlimEngine.Rotation3); }
            set { }
        }
    }
}
