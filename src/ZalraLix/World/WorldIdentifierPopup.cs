/*
 * Configures BaseIdentifierPopup for worlds by passing a localized string, the user worlds folder
 * and the shared WorldRepository instance.
 */
using ZalraLix.UI.Effect_Editing;
using ZalraLix.World;
using ZalraLixShared;

namespace ZalraLix.World
{
    public class WorldIdentifierPopup : BaseIdentifierPopup
    {
        public WorldIdentifierPopup() :
            base(L.Loc(Strings.t3Te9g2ZhE9csCPQVyYd8OLFNh5f), GlobalSettings.GetInstance().UserWorldsPath, WorldRepository.GetInstance())
        { }
    }
}
