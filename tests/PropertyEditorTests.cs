using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalraLix.UI;

public class PropertyEditorTests
{
    public enum Shape { Round, Square }

    /// <summary>
    /// Only members with an editor attribute get a control, so NoEditor gets none. Expert is also
    /// tagged with the "advanced" context.
    /// </summary>
    public class Model
    {
        [Checkbox]
        public bool Enabled { get; set; }

        [EnumEditor]
        public Shape Shape { get; set; }

        [Checkbox]
        [Context("advanced")]
        public bool Expert { get; set; }

        public string NoEditor { get; set; }
    }

    [Fact]
    public void EditorBuildsControlsForAttributesAndWritesEditsBack()
    {
        using (var form = new Form())
        {
            form.Show();
            var model = new Model();
            var editor = new AnythingEditor(model);
            form.Controls.Add(editor);

            MyCheckbox[] boxes = editor.Controls.OfType<MyCheckbox>().ToArray();
            // With no context given, both checkboxes appear, Expert's included. Switching to
            // "advanced" leaves only the members tagged with it.
            Assert.Equal(2, boxes.Length);
            Assert.Single(editor.Controls.OfType<EnumComboBox>());

            // Ticking the box writes to the model at once, with no separate apply step.
            boxes.Single(b => b.Text == "Enabled").Checked = true;
            Assert.True(model.Enabled);

            editor.ChangeBindingTo(model, "advanced");
            Assert.Equal("Expert", editor.Controls.OfType<MyCheckbox>().Single().Text);
            Assert.Empty(editor.Controls.OfType<EnumComboBox>());
        }
    }
}
