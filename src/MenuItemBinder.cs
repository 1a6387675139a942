/*
 * Keeps one stored value of type T behind a pair of menu items. Clicking store asks the
 * currentState function for a snapshot and keeps it if it is not null. Clicking restore passes the
 * kept value to the restore action and to any added handlers. The restore item is enabled only
 * while a value is stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

//Binds a store and a restore menu item to a stored value
internal sealed class MenuItemBinder<T>  where T:class
{
    private readonly ToolStripMenuItem storeMnu;
    private readonly ToolStripMenuItem restoreMnu;
    private Action<T> _restoreAction;
    private Func<T> _currentStateFunc;
    private T value=null;
    public MenuItemBinder(ToolStripMenuItem storeMI,ToolStripMenuItem restoreMI,Action<T> restoreAction,Func<T> currentState) {
        _currentStateFunc=currentState;
        storeMnu=storeMI;
        restoreMnu=restoreMI;
        // With a null restoreAction the field stays null until AddSelectionHandler adds one.
        if (restoreAction!=null) {
            _restoreAction=restoreAction;
        }
        storeMI.Click+=changeStoreClick;
        restoreMI.Click+=restore_Click;
        uistate();
    }
    public void AddSelectionHandler(Action<T> a) {
        Action<T> previous=_restoreAction;
        Action<T> expected;
        // Compare-and-swap retry: if another thread replaced the delegate between the read and the
        // exchange, the loop recombines against the new value, so no handler is lost.
        do {
            expected=previous;
            Action<T> combined=(Action<T>)Delegate.Combine(expected,a);
            previous=System.Threading.Interlocked.CompareExchange(ref _restoreAction,combined,expected);
        } while (previous!=expected);
    }
    public void RemoveSelectionHandler(Action<T> a) {
        Action<T> previous=_restoreAction;
        Action<T> expected;
        do {
            expected=previous;
            Action<T> remaining=(Action<T>)Delegate.Remove(expected,a);
            previous=System.Threading.Interlocked.CompareExchange(ref _restoreAction,remaining,expected);
        } while (previous!=expected);
    }
    public T GetSelectedValue() {
        return value;
    }
    public void SetSelectedValue(T snapshot) {
        // Reference comparison because T is a class; storing the same instance again does not
        // touch the menu.
        if (value!=snapshot) {
            value=snapshot;
            uistate();
        }
    }
    private void restore_Click(object sender,EventArgs e) {
        if (GetSelectedValue()!=null && _restoreAction!=null) {
            _restoreAction(GetSelectedValue());
        }
    }
    private void changeStoreClick(object sender,EventArgs e) {
        var snap=_currentStateFunc();
        // A null snapshot is ignored, so store never clears an existing value.
        if (snap != null) {
            SetSelectedValue(snap);
        }
    }
    private void uistate() {
        restoreMnu.Enabled=value!=null;
    }
}
