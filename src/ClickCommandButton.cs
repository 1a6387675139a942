/*
 * A button whose mouse-down runs the command from SetCommand with argument 0 before the base
 * handling; its image comes from the skin.
 */
using System;
using System.Windows.Forms;
using ZalraLixShared;
using System.Drawing;
using ZalraLix;
using ZalraLix.UI;

sealed class ClickCommandButton : ButtonControl
{
  ICommand<Single> handler;
  public ClickCommandButton()
    : base(L.Loc(ResourceStrings.DecodeString(-412346855)))
  {
    this.Image = Skin.getExitButtonImage();
  }




  public void SetCommand(ICommand<Single> value)
  {
    this.handler = value;
  }

  protected override void OnMouseDown(MouseEventArgs e)
  {
    // SetCommand must have been called first, since handler is used without a null check.
    handler.Execute(0f);
    base.OnMouseDown(e);
  }
}
