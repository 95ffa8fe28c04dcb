using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Manages scheduled recording start and stop events
/// </summary>
public static class EventScheduler
{
	private static readonly List<SessionRecord> tasks = new List<SessionRecord>();

	/// <summary>
	/// Removes all tasks
	/// </summary>
	public static void Clear()
	{
		tasks.Clear();
	}

	/// <summary>
	/// Adds a recording start and optionally a stop event
	/// </summary>
	public static void Schedule(DateTime start, DateTime? stop)
	{
		// Start and stop share one id, so RemoveById drops both together.
		Guid id = Guid.NewGuid();

		SessionRecord startEvent = new SessionRecord();
		startEvent.SetId(id);
		startEvent.SetKind(EventKind.Alarm);
		startEvent.SetDueTime(start);
		// Start events carry their time in the name, stop events in the description; invariant
		// culture keeps the text independent of locale.
		startEvent.SetName(start.ToString(CultureInfo.InvariantCulture));
		tasks.Add(startEvent);

		// Without a stop time only the start event is added.
		if (stop.HasValue)
		{
			SessionRecord stopEvent = new SessionRecord();
			stopEvent.SetId(id);
			stopEvent.SetKind(EventKind.Clock);
			stopEvent.SetDueTime(stop.Value);
			stopEvent.SetDescription(stop.Value.ToString(CultureInfo.InvariantCulture));
			tasks.Add(stopEvent);
		}
	}

	/// <summary>
	/// Removes all tasks with the given identifier
	/// </summary>
	/// <returns>Number of removed Tasks</returns>
	public static int RemoveById(Guid id)
	{
		return tasks.RemoveAll(task => task.GetId() == id);
	}

	/// <summary>
	/// Removes all tasks of the given kind
	/// </summary>
	/// <returns>Number of removed Tasks</returns>
	public static int RemoveByKind(EventKind kind)
	{
		return tasks.RemoveAll(task => task.GetKind() == kind);
	}

	/// <summary>
	/// Returns a sorted copy of the current Task-List
	/// </summary>
	public static List<SessionRecord> GetSortedEvents()
	{
		List<SessionRecord> sorted = new List<SessionRecord>();
		// The copy is sorted, so the stored list order is not changed here.
		sorted.AddRange(tasks);
		sorted.Sort((task1, task2) => task1.GetDueTime().CompareTo(task2.GetDueTime()));
		return sorted;
	}

	/// <summary>
	/// Checks if there are any Tasks
	/// </summary>
	public static bool HasEvents()
	{
		return tasks.Count > 0;
	}

	/// <summary>
	/// Gets and removes next task if its pending
	/// </summary>
	/// <returns>pending Type or none</returns>
	public static EventKind TakeDue()
	{
		// Get Task
		SessionRecord task = PeekNext();

		// Check if they exist...
		if (task != null && task.GetDueTime() <= DateTime.Now)
		{
			tasks.Remove(task);
			return task.GetKind();
		}

		return EventKind.None;
	}

	/// <summary>
	/// Returns next pending Task
	/// </summary>
	public static SessionRecord PeekNext()
	{
		// Get Count of pending Tasks
		int count = tasks.Count;

		if (count > 0)
		{
			if (count > 1)
			{
				// Sorting in place keeps the earliest due time at index zero, so TakeDue removes
				// that same instance.
				tasks.Sort((task1, task2) => task1.GetDueTime().CompareTo(task2.GetDueTime()));
			}

			return tasks[0];
		}

		return null;
	}
}
