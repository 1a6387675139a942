/*
 * Keeps a form in MainForm.openForms while it is open: it is added on Shown without duplicates and
 * removed on FormClosed.
 */
using System;
using System.Windows.Forms;

sealed class FormTracker
{
    readonly Form form;

    internal FormTracker(Form form)
    {
        this.form = form;
        form.Shown += OnShown;
        form.FormClosed += (sender, e) => MainForm.openForms.Remove(this.form);
    }

    void OnShown(object sender, EventArgs e)
    {
        ZalraLix.ExtensionMethodsShared.AddIfNotExists<Form, FormTracker>(MainForm.openForms, form, this);
    }
}
