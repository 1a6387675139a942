using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using ZalraLixShared;

namespace ZalraLix
{
    /// <summary>
    /// Extension methods for Windows Forms controls, drawing types and the texts shown in them.
    /// </summary>
    public static class GUIExtensionMethods
    {
        #region controls

        /// <summary>
        /// The nearest parent control of type T, or null when none of the control's parents is one.
        /// </summary>
        public static T GetPredecessor<T>(this Control control) where T : Control
        {
            for (Control parent = control.Parent; parent != null; parent = parent.Parent)
            {
                T match = parent as T;
                if (match != null)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// Runs the action on the control's UI thread: directly when already there, otherwise
        /// through Invoke, which waits for it.
        /// </summary>
        public static void InvokeIfNecessary(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Like InvokeIfNecessary, but from another thread it does not wait (BeginInvoke).
        /// </summary>
        public static void BeginInvokeIfNecessary(this Control control, Action action)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }

        /// <summary>
        /// Removes all controls and disposes them.
        /// </summary>
        public static void ClearAndDispose(this Control.ControlCollection controls)
        {
            var removed = new List<Control>(controls.Count);
            foreach (Control c in controls)
                removed.Add(c);
            controls.Clear();
            foreach (Control c in removed)
                c.Dispose();
        }

        /// <summary>
        /// The center of the control, in its own client coordinates.
        /// </summary>
        public static Point GetMiddle(this Control control)
        {
            return new Point(control.Width / 2, control.Height / 2);
        }

        public static void RemovePage(this TabControl tabControl, TabPage page)
        {
            tabControl.TabPages.Remove(page);
        }

        /// <summary>
        /// Sets the check state of every menu item directly below this one.
        /// </summary>
        public static void SetAllItemsCheckedState(this ToolStripMenuItem menu, CheckState state)
        {
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                var menuItem = item as ToolStripMenuItem;
                if (menuItem != null)
                    menuItem.CheckState = state;
            }
        }

        /// <summary>
        /// Whether the key combination is held down now: the key itself and exactly its modifiers.
        /// </summary>
        public static bool IsPressed(this Keys keys)
        {
            Keys keyCode = keys & Keys.KeyCode;
            if ((keys & Keys.Modifiers) != Control.ModifierKeys)
                return false;
            return keyCode == Keys.None || Keyboard.IsKeyPressed(keyCode);
        }

        #endregion

        #region drawing types

        public static Point Multiply(this Point p, int factor)
        {
            return new Point(p.X * factor, p.Y * factor);
        }

        public static PointF Multiply(this PointF p, float factor)
        {
            return new PointF(p.X * factor, p.Y * factor);
        }

        public static PointF Add(this PointF a, PointF b)
        {
            return new PointF(a.X + b.X, a.Y + b.Y);
        }

        public static PointF Subtract(this PointF a, PointF b)
        {
            return new PointF(a.X - b.X, a.Y - b.Y);
        }

        public static PointF ToPointF(this Point p)
        {
            return new PointF(p.X, p.Y);
        }

        public static SizeF ToSizeF(this PointF p)
        {
            return new SizeF(p.X, p.Y);
        }

        /// <summary>
        /// Keeps a screen point (Point or PointF) at least margin pixels inside an area of the
        /// given size: x within margin and width - margin, y likewise.
        /// </summary>
        public static T Clamp<T>(this T point, Size area, int margin) where T : struct
        {
            object p = point;
            if (p is PointF)
            {
                var f = (PointF)p;
                return (T)(object)new PointF(ClampInside(f.X, margin, area.Width - margin), ClampInside(f.Y, margin, area.Height - margin));
            }
            if (p is Point)
            {
                var i = (Point)p;
                return (T)(object)new Point((int)ClampInside(i.X, margin, area.Width - margin), (int)ClampInside(i.Y, margin, area.Height - margin));
            }
            throw new NotSupportedException("Clamp is not defined for " + typeof(T).Name);
        }

        /// <summary>
        /// Clamps to [min, max]; when the range is empty min wins.
        /// </summary>
        private static float ClampInside(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(value, max));
        }

        #endregion

        #region texts

        /// <summary>
        /// string.Format with the current culture.
        /// </summary>
        public static string MyFormat(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }

        public static string EnsureEndsWith(this string s, string end)
        {
            return s.EndsWith(end, StringComparison.Ordinal) ? s : s + end;
        }

        /// <summary>
        /// Drops every character outside 7-bit ASCII. Null gives an empty string.
        /// </summary>
        public static string RemoveNonAscii(this string s)
        {
            if (s == null)
                return string.Empty;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c < 128)
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Whether both hold the same items the same number of times, in any order.
        /// </summary>
        public static bool ScrambledEquals<T>(IEnumerable<T> a, IEnumerable<T> b)
        {
            var counts = new Dictionary<T, int>();
            int nulls = 0;
            foreach (T item in a)
            {
                if (item == null) { nulls++; continue; }
                int n;
                counts.TryGetValue(item, out n);
                counts[item] = n + 1;
            }
            foreach (T item in b)
            {
                if (item == null) { nulls--; continue; }
                int n;
                if (!counts.TryGetValue(item, out n) || n == 0)
                    return false;
                counts[item] = n - 1;
            }
            if (nulls != 0)
                return false;
            foreach (int n in counts.Values)
            {
                if (n != 0)
                    return false;
            }
            return true;
        }

        #endregion
    }
}
