/*
 * Marks a class so AnythingEditor labels its properties lacking DisplayName by looking up prefix,
 * "_" and the property name.
 */
using System;
using System.Windows.Forms;
using ZalraLix;
using ZalraLix.UI;
using ZalraLix.UI.GenericUI;
using SlimDX;

namespace ZalraLix.UI
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class TranslateEverythingAttribute : Attribute
    {
        public readonly string prefix;

        public TranslateEverythingAttribute(string prefix)
        {
            this.prefix = prefix;
        }
    }
}
