using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using SlimEngine;
using ZalraLix;
using ZalraLix.World;

/// <summary>
/// Holds the world open in the world editor and saves it into the world repository. A
/// background thread reads the model files of the world's objects ahead of the renderer, which
/// then finds them in the AssimpLoader's cache.
/// </summary>
sealed class WorldManager : IDisposable
{
	private readonly WorldRepository repository;
	private readonly Queue<string> modelFiles = new Queue<string>();
	private Thread thread;
	private bool closing;
	private FWWorld world;

	/// <summary>
	/// Raised on the setting thread each time a world becomes the current one.
	/// </summary>
	public event Action<FWWorld> ActionProcessed;

	public WorldManager(WorldRepository repository)
	{
		this.repository = repository;
	}

	/// <summary>
	/// The world being edited. Setting it starts reading its models in the background and
	/// raises ActionProcessed.
	/// </summary>
	public FWWorld PrivateWorld
	{
		get
		{
			return world;
		}
		set
		{
			if (world != null)
				world.Objects.ListChanged -= OnObjectsChanged;
			world = value;
			if (world != null)
			{
				world.Objects.ListChanged += OnObjectsChanged;
				foreach (var instance in world.Objects)
					QueueModel(instance.Object);
			}
			Action<FWWorld> handler = ActionProcessed;
			if (handler != null)
				handler(world);
		}
	}

	private void OnObjectsChanged(object sender, ListChangedEventArgs e)
	{
		if (e.ListChangedType == ListChangedType.ItemAdded)
			QueueModel(world.Objects[e.NewIndex].Object);
	}

	private void QueueModel(WorldObject model)
	{
		if (model == null || string.IsNullOrEmpty(model.FileName))
			return;
		lock (modelFiles)
		{
			modelFiles.Enqueue(model.FileName);
			closing = false;
			if (thread == null)
			{
				thread = new Thread(ReadModels);
				thread.IsBackground = true;
				thread.Priority = ThreadPriority.BelowNormal;
				thread.Start();
			}
			Monitor.Pulse(modelFiles);
		}
	}

	private void ReadModels()
	{
		while (true)
		{
			string file;
			lock (modelFiles)
			{
				while (modelFiles.Count == 0 && !closing)
					Monitor.Wait(modelFiles);
				if (closing)
					return;
				file = modelFiles.Dequeue();
			}
			try
			{
				AssimpLoader.Instance.Load(file);
			}
			catch (ThreeDModelException)
			{
				// The renderer reports the file when it loads the model for drawing.
			}
		}
	}

	/// <summary>
	/// Drops the models still to read and waits for the one being read. The thread starts again
	/// when the next model is queued.
	/// </summary>
	public void CloseThread()
	{
		Thread stopping;
		lock (modelFiles)
		{
			closing = true;
			modelFiles.Clear();
			Monitor.Pulse(modelFiles);
			stopping = thread;
			thread = null;
		}
		if (stopping != null)
			stopping.Join();
	}

	/// <summary>
	/// A world without a valid identifier first gets one from the user; cancelling saves
	/// nothing. It is then written to the user worlds folder (under a new file name when asked
	/// for, or when the identifier is new) and stored in the repository in place of any world with
	/// the same identifier.
	/// </summary>
	public void Save(bool forceNewFileName)
	{
		bool newIdentifier = false;
		if (!world.Identifier.IsValid)
		{
			using (var popup = new WorldIdentifierPopup())
			{
				// Pre-fills the author with the name last used, as ItemEditor does.
				world.Identifier.Author = GlobalSettings.CurrentUserSettings.LastUsedAuthorName;
				popup.ID = world.Identifier;
				if (popup.ShowDialog() != DialogResult.OK)
					return;
			}
			newIdentifier = true;
		}
		try
		{
			repository.SaveDefault(world, forceNewFileName || newIdentifier);
		}
		catch (InvalidOperationException ex)
		{
			Dialogs.ShowException(L.Loc(ResourceStrings.DecodeString(-412333734)) + world.FileName, ex);
		}
		catch (IOException)
		{
			Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412333719)) + world.FileName, null);
		}
		catch (UnauthorizedAccessException)
		{
			Dialogs.ShowError(L.Loc(ResourceStrings.DecodeString(-412333719)) + world.FileName, null);
		}
	}

	public void Dispose()
	{
		CloseThread();
		if (world != null)
			world.Objects.ListChanged -= OnObjectsChanged;
	}
}
