using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZalraLix;
using ZalraLix.Graphics;
using ZalraLix.UI;
using ZalraLix.World;

/// <summary>
/// Edits the scenery of a show: the world it stands in (from the world repository), the sky
/// (skybox, background image or none) and the ground and light. Changes go straight into the
/// environment, so a renderer showing it follows them; Environment is the edited environment.
/// </summary>
sealed class SceneryEditor : ZalraLixPopup
{
	private readonly FWEnvironment environment;
	private bool updating;

	private readonly ComboBox worldBox = new ComboBox();
	private readonly Button editWorldButton = new Button();
	private readonly ComboBox skyModeBox = new ComboBox();
	private readonly ComboBox skyboxBox = new ComboBox();
	private readonly TextBox backgroundImageBox = new TextBox();
	private readonly Button browseButton = new Button();
	private readonly CheckBox showGroundBox = new CheckBox();
	private readonly NumericUpDown ambientLightBox = new NumericUpDown();
	private readonly NumericUpDown brightnessBox = new NumericUpDown();
	private readonly Button closeButton = new Button();

	/// <summary>
	/// Called with the world to edit when the user asks for the world editor.
	/// </summary>
	public Action<FWWorld> UserRequestOpenWorldEditor;

	public SceneryEditor(FWEnvironment environment)
	{
		this.environment = environment;
		InitializeComponent();
		ShowEnvironment();
		// Worlds saved in the world editor while this dialog waits behind it appear when it is
		// active again.
		Activated += (sender, e) => ShowWorlds();
	}

	public FWEnvironment Environment
	{
		get { return environment; }
	}

	private void InitializeComponent()
	{
		var table = new TableLayoutPanel();
		table.ColumnCount = 3;
		table.Dock = DockStyle.Fill;
		table.Padding = new Padding(8);
		table.AutoSize = true;
		table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
		table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

		worldBox.DropDownStyle = ComboBoxStyle.DropDownList;
		worldBox.SelectedIndexChanged += OnWorldSelected;
		editWorldButton.Text = L.Loc("Edit...");
		editWorldButton.Click += OnEditWorldClick;
		AddRow(table, L.Loc("World"), worldBox, editWorldButton);

		skyModeBox.DropDownStyle = ComboBoxStyle.DropDownList;
		foreach (FWEnvironment.SkyEnum mode in Enum.GetValues(typeof(FWEnvironment.SkyEnum)))
			skyModeBox.Items.Add(mode);
		skyModeBox.SelectedIndexChanged += (sender, e) => Apply(() => environment.SkyMode = (FWEnvironment.SkyEnum)skyModeBox.SelectedItem);
		AddRow(table, L.Loc("Sky"), skyModeBox, null);

		skyboxBox.DropDownStyle = ComboBoxStyle.DropDownList;
		skyboxBox.SelectedIndexChanged += (sender, e) => Apply(() => environment.SkyboxFolder = (string)skyboxBox.SelectedItem);
		AddRow(table, L.Loc("Skybox"), skyboxBox, null);

		backgroundImageBox.Leave += (sender, e) => Apply(() => environment.BackgroundImg = backgroundImageBox.Text);
		browseButton.Text = "...";
		browseButton.Click += OnBrowseClick;
		AddRow(table, L.Loc("Background image"), backgroundImageBox, browseButton);

		showGroundBox.CheckedChanged += (sender, e) => Apply(() => environment.ShowGround = showGroundBox.Checked);
		AddRow(table, L.Loc("Show ground"), showGroundBox, null);

		ambientLightBox.DecimalPlaces = 2;
		ambientLightBox.Increment = 0.01m;
		ambientLightBox.Maximum = 1;
		ambientLightBox.ValueChanged += (sender, e) => Apply(() => environment.AmbientLight = (float)ambientLightBox.Value);
		AddRow(table, L.Loc("Ambient light"), ambientLightBox, null);

		brightnessBox.DecimalPlaces = 2;
		brightnessBox.Increment = 0.1m;
		brightnessBox.Maximum = 10;
		brightnessBox.ValueChanged += (sender, e) => Apply(() => environment.BackgroundBrightness = (float)brightnessBox.Value);
		AddRow(table, L.Loc("Background brightness"), brightnessBox, null);

		closeButton.Text = L.Loc("Close");
		closeButton.DialogResult = DialogResult.OK;
		AddRow(table, string.Empty, null, closeButton);

		Controls.Add(table);
		AcceptButton = closeButton;
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		ShowInTaskbar = false;
		Text = L.Loc("Scenery");
	}

	private static void AddRow(TableLayoutPanel table, string label, Control control, Control extra)
	{
		int row = table.RowCount++;
		table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
		if (control != null)
		{
			control.Dock = DockStyle.Fill;
			table.Controls.Add(control, 1, row);
		}
		if (extra != null)
		{
			extra.AutoSize = true;
			table.Controls.Add(extra, 2, row);
		}
	}

	/// <summary>
	/// Changes made while the controls are being filled are not written back.
	/// </summary>
	private void Apply(Action change)
	{
		if (!updating)
			change();
	}

	private void ShowEnvironment()
	{
		updating = true;
		try
		{
			skyModeBox.SelectedItem = environment.SkyMode;
			skyboxBox.Items.Clear();
			string skyboxes = GlobalSettings.GetInstance().SkyboxesPath;
			if (Directory.Exists(skyboxes))
				foreach (string folder in Directory.GetDirectories(skyboxes))
					skyboxBox.Items.Add(Path.GetFileName(folder));
			if (environment.SkyboxFolder != null && !skyboxBox.Items.Contains(environment.SkyboxFolder))
				skyboxBox.Items.Add(environment.SkyboxFolder);
			skyboxBox.SelectedItem = environment.SkyboxFolder;
			backgroundImageBox.Text = environment.BackgroundImg;
			showGroundBox.Checked = environment.ShowGround;
			ambientLightBox.Value = Clamp(environment.AmbientLight, ambientLightBox);
			brightnessBox.Value = Clamp(environment.BackgroundBrightness, brightnessBox);
		}
		finally
		{
			updating = false;
		}
		ShowWorlds();
	}

	private static decimal Clamp(float value, NumericUpDown box)
	{
		return Math.Min(box.Maximum, Math.Max(box.Minimum, (decimal)value));
	}

	/// <summary>
	/// The first entry stands for no world from the repository: it is the current world when the
	/// repository doesn't hold it (an empty world), else a new empty world.
	/// </summary>
	private void ShowWorlds()
	{
		updating = true;
		try
		{
			worldBox.Items.Clear();
			FWWorld current = environment.World;
			var worlds = WorldRepository.GetInstance().Items;
			worldBox.Items.Add(current != null && !worlds.Contains(current) ? current : FWWorld.CreateNoneWorld());
			foreach (FWWorld world in worlds)
				worldBox.Items.Add(world);
			worldBox.SelectedIndex = Math.Max(0, worldBox.Items.IndexOf(current));
		}
		finally
		{
			updating = false;
		}
	}

	private void OnWorldSelected(object sender, EventArgs e)
	{
		if (updating || worldBox.SelectedIndex < 0)
			return;
		// The environment keeps only the identifier; it finds the world in the repository.
		if (worldBox.SelectedIndex == 0)
			environment.SetWorldIdentifier(null);
		else
			environment.SetWorldIdentifier(((FWWorld)worldBox.SelectedItem).Identifier);
	}

	/// <summary>
	/// A read-only world is handed over as a copy that is still marked read-only, so the world
	/// editor gives it a new identifier and saving it makes a new world.
	/// </summary>
	private void OnEditWorldClick(object sender, EventArgs e)
	{
		if (UserRequestOpenWorldEditor == null)
			return;
		FWWorld world = environment.World;
		if (world.ReadOnly)
		{
			world = SerializeHelper.Clone(world);
			world.ReadOnly = true;
		}
		UserRequestOpenWorldEditor(world);
	}

	private void OnBrowseClick(object sender, EventArgs e)
	{
		using (var dialog = new OpenFileDialog())
		{
			dialog.Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.dds;*.tga|*.*|*.*";
			dialog.CheckFileExists = true;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				backgroundImageBox.Text = dialog.FileName;
				environment.BackgroundImg = dialog.FileName;
			}
		}
	}
}
