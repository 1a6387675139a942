/*
 * A list-editor item named at creation with the text of a random integer from GetInt(0, 123456);
 * ToString returns that name and IsFullyAssigned is always true.
 */
using System;
using System.Diagnostics.Contracts;
using SlimDX.Direct3D9;
using ZalraLix.UI;

sealed class RandomNamedItem : IMyListeditorItem
{
  private String name;

  public RandomNamedItem()
  {
    SetItemName(SlimEngine.MyRandom.GetInt(0, 123456).ToString());
  }

  public String GetItemName()
  {
    return name;
  }
  public void SetItemName(String newName)
  {
    name = newName;
  }
  public override String ToString()
  {
    Contract.Ensures(Contract.Result<string>() != null);
    var s = GetItemName();
    return s;
  }

  public bool IsFullyAssigned
  {
    get { return true; }
  }
}
