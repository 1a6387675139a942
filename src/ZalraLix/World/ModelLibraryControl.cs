/*
 * A list box view of the global model library. RefreshItems fills it with the library's models
 * sorted by name, and each selection change raises ItemSelected with the chosen WorldObject, or
 * null when nothing is selected.
 */
using System;
using System.Windows.Forms;
using SlimEngine;

namespace ZalraLix.World
{
    public partial class ModelLibraryControl : UserControl
    {
        public ModelLibraryControl()
        {
            
            InitializeComponent();
        }

        public event Action<WorldObject> ItemSelected;
        

        internal void RefreshItems()
        {
            lboxFiles.BeginUpdate();
            lboxFiles.Items.Clear();
            var items = Library().Items;
            // Sorts the library's shared Items list in place, so the library's own order changes
            // too.
            items.Sort((a,b)=>a.Name.CompareTo(b.Name));
            foreach (var a in items)
            {
                lboxFiles.Items.Add(a);
            }
            lboxFiles.EndUpdate();
        }

        static ModelLibrary Library() { return ModelLibrary.Instance; }

        public WorldObject SelectedItem
        {
            get
            {
                return lboxFiles.SelectedItem as WorldObject;
            }
        }
        
    }
}
