using System;
//Holds a recorded event and formats it for display.
public sealed class SessionRecord
{
    private Guid id;
    private EventKind status;
    private DateTime createdAt;
    private string name;
    private string description;
    public Guid GetId() => id; public void SetId(Guid value) => id = value;
    public EventKind GetStatus() => status; public void SetStatus(EventKind value) => status = value;
    public DateTime GetCreatedAt() => createdAt; public void SetCreatedAt(DateTime value) => createdAt = value;
    public string GetName() => name; public void SetName(string value) => name = value;
    public string GetDescription() => description; public void SetDescription(string value) => description = value;
    public override string ToString() {
        return GetStatus() switch { EventKind.Info => string.Format(StringResolver.ResolveString(2108095091), GetName()),
            EventKind.Error => string.Format(StringResolver.ResolveString(2108094918), GetDescription()),
            _ => StringResolver.ResolveString(2108094928) };
    }
}
