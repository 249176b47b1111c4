// Stand-in for the Spine runtime's AnimationState: plays named animations per track in game time; a non-looping one ends after its duration and the next queued one starts.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		/// <summary>
		/// Every animation lasts one second; Spine reads each length from the skeleton data.
		/// </summary>
		public const float DefaultDuration = 1f;

		private readonly Dictionary<int, TrackEntry> m_Current = new Dictionary<int, TrackEntry>();
		private readonly Dictionary<int, Queue<TrackEntry>> m_Queued = new Dictionary<int, Queue<TrackEntry>>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Queue(trackIndex).Clear();
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop, Duration = DefaultDuration };
			m_Current[trackIndex] = entry;
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry entry = new TrackEntry { AnimationName = animationName, Loop = loop, Delay = delay, Duration = DefaultDuration };
			if (GetCurrent(trackIndex) == null)
			{
				m_Current[trackIndex] = entry;
			}
			else
			{
				Queue(trackIndex).Enqueue(entry);
			}
			return entry;
		}

		public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
		{
			Queue(trackIndex).Clear();
			TrackEntry entry = new TrackEntry { AnimationName = "<empty>", Duration = mixDuration };
			m_Current[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return m_Current.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		public void Update(float delta)
		{
			foreach (int track in new List<int>(m_Current.Keys))
			{
				TrackEntry entry = m_Current[track];
				if (entry == null)
				{
					continue;
				}
				entry.TrackTime += delta;
				Queue<TrackEntry> queue = Queue(track);
				float end = entry.Loop ? float.MaxValue : entry.Duration;
				if (queue.Count > 0)
				{
					float start = queue.Peek().Delay > 0f ? queue.Peek().Delay : entry.Duration;
					end = entry.Loop ? start : System.Math.Min(end, start);
				}
				if (entry.TrackTime >= end)
				{
					// A finished non-looping entry is dropped, so GetCurrent gives null; in Spine
					// it stays current on its last frame until replaced or cleared.
					m_Current[track] = queue.Count > 0 ? queue.Dequeue() : null;
				}
			}
		}

		private Queue<TrackEntry> Queue(int trackIndex)
		{
			Queue<TrackEntry> queue;
			if (!m_Queued.TryGetValue(trackIndex, out queue))
			{
				queue = new Queue<TrackEntry>();
				m_Queued[trackIndex] = queue;
			}
			return queue;
		}
	}
}
