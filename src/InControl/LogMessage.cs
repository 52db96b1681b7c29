/*
 * Pairs log message text with a severity of Info, Warning or Error.
 */
using UnityEngine;


namespace InControl {
  public struct LogMessage {
    public string text;
    public LogMessageType type;
  }

  public enum LogMessageType {
    Info,
    Warning,
    Error
  }
}
