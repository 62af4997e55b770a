/*
 * An exception with a message, optionally wrapping the exception that caused it.
 */
using System;

public class LeaderboardsManagerException : Exception
{
    public LeaderboardsManagerException(string message) : base(message)
    {
    }

    public LeaderboardsManagerException(string message, Exception inner) : base(message, inner)
    {
    }
}
