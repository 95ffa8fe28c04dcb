//Kind of a scheduled event: the recording starts at the alarm and stops at the clock.
public enum EventKind { None, Alarm, Clock }
