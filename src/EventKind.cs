//Kind of a scheduled event: the recording starts at the alarm and stops at the clock.
public enum EventKind { None, Info, Error, Shutdown = Info, Startup = Error, Alarm = Info, Clock = Error }
