using System;
//Marker attribute for classes.
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public sealed class SingleUseAttribute : Attribute { }
