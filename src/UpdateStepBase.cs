/*
 * Abstract step type whose subclasses implement Process for a page.
 */
using System.Windows.Forms;

abstract class UpdateStepBase
{
  public abstract void Process(PageCaching_Placeholder page);

  protected UpdateStepBase()
  {
  }
}
