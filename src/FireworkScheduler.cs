/*
 * Builds firework effect nodes ahead of their cues, so that firing can take a ready node.
 * ScheduleFrom queues a pending launch for each firework cue in the look-ahead window that lacks a
 * node. A worker thread woken by workAvailable turns these into nodes, keyed by cue. TakeInstance
 * hands a prepared node out once, or builds one on the spot and deactivates its queued launch.
 * Both collections are shared with the worker under locks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ZalraLix;
using ZalraLix.Effects;

sealed class FireworkScheduler : IDisposable {
	private FireworkShow show;
	private Thread workerThread;
	private bool stopRequested;
	private Queue<PendingLaunch> pendingLaunches = new Queue<PendingLaunch>();
	/// <summary>
	/// Each node is removed when taken, so a cue's prepared node is handed out at most once.
	/// </summary>
	private Dictionary<BaseFireworkCue, FireworkEffectNode> preparedNodes = new Dictionary<BaseFireworkCue, FireworkEffectNode>();
	/// <summary>
	/// Manual-reset event: it stays signalled until ScheduleFrom resets it, so the worker keeps
	/// looping while it is set.
	/// </summary>
	private ManualResetEvent workAvailable = new ManualResetEvent(false);
	private bool useWorkerThread = true;
	private IHeightDetermination heightDetermination = new FixedHeightTerrain();

	public FireworkScheduler(FireworkShow show) {
		this.show = show;
		if (useWorkerThread) {
			workerThread = new Thread(new ThreadStart(WorkerLoop));
			workerThread.Start();
		}
	}

	/// <summary>
	/// Each wake processes one item. Dispose closing the event raises ObjectDisposedException here,
	/// which ends the loop.
	/// </summary>
	private void WorkerLoop() {
		while (!stopRequested) {
			try {
				workAvailable.WaitOne(-1, true);
			} catch (ObjectDisposedException) {
				break;
			}
			ProcessQueue(true);
		}
	}

	public void Dispose() {
		stopRequested = true;
		if (workAvailable != null) {
			// Set comes before Close so that a blocked worker wakes up and sees stopRequested.
			workAvailable.Set();
			workAvailable.Close();
		}
	}

	/// <summary>
	/// When not playing, everything is cleared. When playing, the queue is refilled only once it is
	/// empty, skipping cues that already have nodes. The event is set while there is work and reset
	/// otherwise.
	/// </summary>
	public void ScheduleFrom(bool playing, Choreography choreography, bool processNow, bool immediate, IHeightDetermination heightDetermination) {
		this.heightDetermination = heightDetermination;
		float lookAhead;
		if (immediate) {
			lookAhead = 0f;
		} else {
			lookAhead = 1.9f;
		}
		if (!playing) {
			ClearAll();
		}
		if (playing) {
			lock (preparedNodes) {
				lock (pendingLaunches) {
					if (pendingLaunches.Count == 0) {
						// The window is 1.9 from the playback position, or 0 when immediate.
						List<Cue> upcoming = choreography.GetNextSubItemsSorted(choreography.PlaybackPosition, lookAhead);
						foreach (Cue cue in upcoming) {
							BaseFireworkCue fireworkCue = cue as BaseFireworkCue;
							if (fireworkCue != null && !preparedNodes.ContainsKey(fireworkCue)) {
								pendingLaunches.Enqueue(fireworkCue.CreatePendingLaunch());
							}
						}
						if (pendingLaunches.Count > 0) {
							workAvailable.Set();
						} else {
							workAvailable.Reset();
						}
					}
				}
			}
		}
		if (!useWorkerThread) {
			if (processNow) {
				ProcessQueue(false);
			}
		}
	}

	/// <summary>
	/// Without singleItem, the batch is 1 + Count/10; for example, 25 queued launches give 3.
	/// Inactive launches are dropped, and i-- keeps them from using up the batch. Nodes are built
	/// outside both locks, so other threads can reach the collections meanwhile.
	/// </summary>
	private void ProcessQueue(bool singleItem) {
		int batchSize;
		lock (pendingLaunches) {
			if (pendingLaunches.Count == 0) {
				return;
			}
			if (singleItem) {
				batchSize = 1;
			} else {
				batchSize = 1 + pendingLaunches.Count / 10;
			}
		}
		for (int i = 0; i < batchSize; i++) {
			PendingLaunch launch;
			lock (pendingLaunches) {
				if (pendingLaunches.Count == 0) {
					break;
				}
				launch = pendingLaunches.Dequeue();
				if (!launch.IsActive) {
					i--;
					continue;
				}
			}
			bool needsNode;
			lock (preparedNodes) {
				// Cues with no Effect never get a node.
				needsNode = !preparedNodes.ContainsKey(launch.GetCue()) && launch.GetCue().Effect != null;
			}
			if (needsNode) {
				FireworkEffectNode node = CreateNode(launch.GetCue());
				lock (preparedNodes) {
					preparedNodes.Add(launch.GetCue(), node);
				}
			}
		}
	}

	private FireworkEffectNode Build(FireworkEffect effect, Mortar mortar, IHeightDetermination height) {
		return FireworkEffectNode.Create(show, effect, show.GetTimer(), mortar, new HeightAdapter(height));
	}

	/// <summary>
	/// Uses zero-height terrain instead of the scheduler's height source.
	/// </summary>
	internal FireworkEffectNode BuildAtGround(FireworkEffect effect, Mortar mortar) {
		return Build(effect, mortar, FixedHeightTerrain.ZeroHeight);
	}

	private FireworkEffectNode CreateNode(BaseFireworkCue cue) {
		if (cue == null) {
			throw new InvalidOperationException(ResourceStrings.DecodeString(-412350969));
		}
		Mortar mortar = cue.CreateMortar();
		if (mortar == null) {
			throw new InvalidOperationException(ResourceStrings.DecodeString(-412350953));
		}
		// The launch height becomes the terrain height at the mortar's X and Z, or 0 when there is
		// no height source.
		if (cue.AddEnvironmentHeightForFiring) {
			if (heightDetermination != null) {
				mortar.LaunchPosition.Y = heightDetermination.GetHeight(mortar.LaunchPosition.X, mortar.LaunchPosition.Z);
			} else {
				mortar.LaunchPosition.Y = 0f;
			}
		}
		return Build(cue.Effect, mortar, heightDetermination);
	}

	internal FireworkEffectNode TakeInstance(BaseFireworkCue cue) {
		lock (preparedNodes) {
			if (preparedNodes.ContainsKey(cue)) {
				FireworkEffectNode node = preparedNodes[cue];
				preparedNodes.Remove(cue);
				return node;
			}
			// Marking the queued launch inactive makes ProcessQueue skip it, since its node is
			// built right here.
			lock (pendingLaunches) {
				foreach (PendingLaunch launch in pendingLaunches) {
					if (launch.GetCue() == cue) {
						launch.IsActive = false;
						break;
					}
				}
			}
			return CreateNode(cue);
		}
	}

	public void ClearAll() {
		lock (pendingLaunches) {
			lock (preparedNodes) {
				pendingLaunches.Clear();
				// Prepared nodes are disposed because nothing will take them after the clear.
				foreach (FireworkEffectNode node in preparedNodes.Values) {
					node.Dispose();
				}
				preparedNodes.Clear();
			}
		}
	}
}
