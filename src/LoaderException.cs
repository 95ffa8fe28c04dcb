/*
 * Exception type carrying an optional message, with no extra state.
 */
using System;

public sealed class LoaderException : Exception
{
  public LoaderException()
  {
  }

  public LoaderException(string message) : base(message)
  {
  }
}
