using System;
//Holds a recorded event and formats it for display.
public sealed class SessionRecord
{
    private Guid id;
    private EventKind kind;
    private DateTime dueTime;
    private string name;
    private string description;
    public Guid GetId() => id; public void SetId(Guid value) => id = value;
    public EventKind GetKind() => kind; public void SetKind(EventKind value) => kind = value;
    public DateTime GetDueTime() => dueTime; public void SetDueTime(DateTime value) => dueTime = value;
    public string GetName() => name; public void SetName(string value) => name = value;
    public string GetDescription() => description; public void SetDescription(string value) => description = value;
    public override string ToString() {
        return GetKind() switch { EventKind.Alarm => string.Format(StringResolver.ResolveString(2108095091), GetName()),
            EventKind.Clock => string.Format(StringResolver.ResolveString(2108094918), GetDescription()),
            _ => StringResolver.ResolveString(2108094928) };
    }
}
