/*
 * A list editor hosting FiringSystemModuleEditor; SetChannelsPerModule forwards the channel count
 * that editor gives to modules it creates.
 */
using System.Windows.Forms;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using ZalraLix.Choreography_Data_Model;

sealed class FiringSystemModuleListEditor : EditableListboxWithObjectEditor<FiringSystemModuleEditor, FiringSystemModule>
{
  public FiringSystemModuleListEditor()
  {
  }

  public void SetChannelsPerModule(int value)
  {
    this.listEditor.SetChannelsPerModule(value);
  }
}
