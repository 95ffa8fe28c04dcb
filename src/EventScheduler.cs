using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Manages scheduled shutdown and startup tasks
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
	/// Adds a shutdown and optionally a startup task
	/// </summary>
	public static void Schedule(DateTime shutdownOptional, DateTime? startupOptional)
	{
		Guid identifier = Guid.NewGuid();

		SessionRecord shutdownTask = new SessionRecord();
		shutdownTask.SetId(identifier);
		shutdownTask.SetStatus(EventKind.Shutdown);
		shutdownTask.SetCreatedAt(shutdownOptional);
		shutdownTask.SetName(shutdownOptional.ToString(CultureInfo.InvariantCulture));
		tasks.Add(shutdownTask);

		if (startupOptional.HasValue)
		{
			SessionRecord startupTask = new SessionRecord();
			startupTask.SetId(identifier);
			startupTask.SetStatus(EventKind.Startup);
			startupTask.SetCreatedAt(startupOptional.Value);
			startupTask.SetDescription(startupOptional.Value.ToString(CultureInfo.InvariantCulture));
			tasks.Add(startupTask);
		}
	}

	/// <summary>
	/// Removes all tasks with the given identifier
	/// </summary>
	/// <returns>Number of removed Tasks</returns>
	public static int RemoveById(Guid id)
	{
		return tasks.RemoveAll(identifier => identifier.GetId() == id);
	}

	/// <summary>
	/// Removes all tasks of the given kind
	/// </summary>
	/// <returns>Number of removed Tasks</returns>
	public static int RemoveByKind(EventKind kind)
	{
		return tasks.RemoveAll(type => type.GetStatus() == kind);
	}

	/// <summary>
	/// Returns a sorted copy of the current Task-List
	/// </summary>
	public static List<SessionRecord> GetSortedEvents()
	{
		List<SessionRecord> resultedList = new List<SessionRecord>();
		resultedList.AddRange(tasks);
		resultedList.Sort((task1, task2) => task1.GetCreatedAt().CompareTo(task2.GetCreatedAt()));
		return resultedList;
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
		if (task != null && task.GetCreatedAt() <= DateTime.Now)
		{
			tasks.Remove(task);
			return task.GetStatus();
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
				tasks.Sort((task1, task2) => task1.GetCreatedAt().CompareTo(task2.GetCreatedAt()));
			}

			return tasks[0];
		}

		return null;
	}
}
