// Stand-in for PresentationControls' ListSelectionWrapper<T> (the check-box combo box's selection list),
// which the vendored PresentationControls folder lacks. EffectsPanelPresenter only declares a field of it.
namespace PresentationControls
{
    public class ListSelectionWrapper<T>
    {
    }
}
