/*
 * Two list editors that create new items. FiringSystemModuleEditor picks the lowest unused module
 * number from 1 upward and gives it the channel count from SetChannelsPerModule, 32 by default.
 * FrontListbox builds a default front from its fronts list.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using ZalraLix.Choreography_Data_Model;
using System.ComponentModel;
using System.Diagnostics.Contracts;

sealed class FiringSystemModuleEditor : EditableListboxWithNewConstraint<FiringSystemModule>
{
  public FiringSystemModuleEditor()
  {
  }

  private int value = 32;
  public void SetChannelsPerModule(int value)
  {
    this.value = value;
  }

  public override FiringSystemModule CreateNewItem()
  {
    var nr = 0;

    bool abort = false;
    // Example: numbers 1, 2 and 4 in use give 3; an empty list gives 1.
    do
    {
      nr += 1;
      abort = true;
      foreach (var item in List)
      {
        if (item.Nr == nr)
          abort = false;
      }
    } while (!abort);

    var o = new FiringSystemModule();
    o.Nr = nr;
    o.NrChannels = value;
    return o;
  }

}

sealed class FrontListbox : EditableListbox<Front>
{
  public BindingList<Front> fronts = new BindingList<Front>();

  public FrontListbox()
  {
  }

  public override Front CreateNewItem()
  {
    return Choreography.CreateDefaultFront(fronts);

  }

}
