/*
 * Announcements wait in a queue that one coroutine drains. It waits secondsBetween before each
 * announcement and raises announceEvent with it, and Enqueue starts the coroutine only when none
 * is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MP
{
	public class AnnounceEvent : UnityEvent<Announcement>
	{ }

	/// <summary>
	/// Server side: hands announcements on one at a time, in order, each after a pause.
	/// </summary>
	public class AnnounceQueue : MonoBehaviour
	{
		[SerializeField] private float secondsBetween = 2;

		private Queue<Announcement> queue = new Queue<Announcement>();
		private bool handingOn;

		private AnnounceEvent _announceEvent;
		public AnnounceEvent announceEvent
		{
			get
			{
				if (_announceEvent == null) _announceEvent = new AnnounceEvent();
				return _announceEvent;
			}
		}

		public void Enqueue(Announcement ann)
		{
			queue.Enqueue(ann);
			if (!handingOn)
			{
				StartCoroutine(HandOn());
			}
		}

		IEnumerator HandOn()
		{
			handingOn = true;
			while (queue.Count > 0)
			{
				// The wait comes before each hand-on, so with secondsBetween at 1, three
				// announcements queued together arrive at 1, 2 and 3 seconds.
				yield return new WaitForSeconds(secondsBetween);
				announceEvent.Invoke(queue.Dequeue());
			}
			handingOn = false;
		}
	}
}
