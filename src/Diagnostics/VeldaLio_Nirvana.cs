/*
 * Two diagnostics pages drawn with Unity's immediate-mode GUI. LogPanel subscribes to
 * Application.logMessageReceived in Initialize and stores each message as an entry in a capped
 * list. It draws the newest entries, narrowed by a text filter and per-severity toggles, and
 * rebuilds the shown list whenever one of those changes. MemoryPanel reads Profiler memory
 * counters on every draw, shows usage bars coloured against two ratio thresholds, and builds a
 * rich-text dock string in a reused StringBuilder. Its dirty flag is raised whenever a dock
 * setting is edited, so a caller can tell when that text needs rebuilding.
 */
namespace Diagnostics
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;
using Nirvana;
[Serializable]
sealed class LogPanel : IBenchPage
{
/// <summary>
/// Holds one captured message; OnLogMessageReceived fills it once and it is only read afterwards.
/// </summary>
class LogEntry
{
LogType mLogType;
public
LogType GetLogType()
{
return mLogType;
}
public
void SetLogType(LogType value)
{
mLogType = value;
}
string mMessage;
public
string GetMessage()
{
return mMessage;
}
public
void SetMessage(string value)
{
mMessage = value;
}
string mStackTrace;
public
string GetStackTrace()
{
return mStackTrace;
}
public
void SetStackTrace(string value)
{
mStackTrace = value;
}
DateTime mTime;
public
DateTime GetTime()
{
return mTime;
}
public
void SetTime(DateTime value)
{
mTime = value;
}
}
[SerializeField]
[Tooltip("Whether show info log.")]
bool showInfo = true;

[Tooltip("Whether show warning log.")]
[SerializeField]
bool showWarning = true;

[SerializeField]
[Tooltip("Whether show error log.")]
bool showError = true;

[SerializeField]
[Tooltip("The filter for log.")]
string filter = string.Empty;

[Tooltip("How many log entries to store in memory.")]
[SerializeField]
int memoryLimit = 2000;

[Tooltip("How many log entries to show in panel.")]
[SerializeField]
int showLimit = 200;

/// <summary>
/// Kept between frames because BeginScrollView returns the updated offset on each call.
/// </summary>
Vector2 mScrollPosition = new Vector2(0, 0);
/// <summary>
/// Every captured entry in arrival order, oldest first, trimmed by PushLog to memoryLimit.
/// </summary>
List<LogEntry> mLogEntries = new List<LogEntry>();
/// <summary>
/// The list DrawPanel iterates. When no filter is active it is the same object as mLogEntries, so
/// new logs appear at once; otherwise it is a separate copy built by MapFilter.
/// </summary>
List<LogEntry> mShowLogEntries = new List<LogEntry>();
bool mIsFiltered = false;
/// <summary>
/// Set on any Error or Exception and cleared only through SetErrorLogged.
/// </summary>
bool mErrorLogged;
Texture2D mErrorIcon;
Texture2D mWarningIcon;
Texture2D mInfoIcon;
public
string GetTitle()
{
return "Log";
}
internal
bool GetErrorLogged()
{
return mErrorLogged;
}
internal
void SetErrorLogged(bool value)
{
mErrorLogged = value;
}
public
void DrawPanel()
{
DrawTopBar();
GUILayout.Space(5f);
mScrollPosition = GUILayout.BeginScrollView(mScrollPosition, GUI.skin.textArea);
// Only the last showLimit entries are drawn; 350 entries with showLimit 200 give startIndex 150,
// drawing indices 150 to 349, and fewer entries make it negative, clamped to 0.
int startIndex = mShowLogEntries.Count - showLimit;
if (startIndex < 0) startIndex = 0;
for (int i = startIndex; i < mShowLogEntries.Count; i++)
{
LogEntry logEntry = mShowLogEntries[i];
DisplayLogEntry(logEntry, i);
}
GUILayout.FlexibleSpace();
GUILayout.EndScrollView();
GUILayout.Space(10f);
}
internal
void Initialize()
{
mErrorIcon = TextureMaker.Dot(64, Color.red, Color.clear);
mWarningIcon = TextureMaker.Dot(64, Color.yellow, Color.clear);
mInfoIcon = TextureMaker.Dot(64, Color.cyan, Color.clear);
// Starts unfiltered and sharing the list, which matches the defaults of an empty filter with all
// toggles on.
mShowLogEntries = mLogEntries;
// Logs are captured only after this runs, and the icons are created here too, so Initialize must
// come before DrawPanel.
Application.logMessageReceived += OnLogMessageReceived;
}
void DrawTopBar()
{
GUILayout.BeginHorizontal();
if (GUILayout.Button ("Clear", GuiStyles.ButtonStyle(), GUILayout.Width(60)))
{
// Both lists are cleared because, while a filter is active, the shown list is a separate copy.
mLogEntries.Clear();
mShowLogEntries.Clear();
}
// Saved so the tints set for the toggles do not leak into later controls.
var mainColor = GUI.color;
string inputFilter = GUILayout.TextField(filter, GUILayout.Height(20));
// Each frame the field returns its text; comparing with the stored value means MapFilter runs only
// on a real edit, not every frame.
if (inputFilter != filter)
{
filter = inputFilter;
MapFilter();
}
GUI.color = new Color(.75f, .5f, .5f, 1f);
bool inputShowError = GUILayout.Toggle(showError, "Error", GuiStyles.SelectableButton(), GUILayout.Width(80));
if (inputShowError != showError)
{
showError = inputShowError;
MapFilter();
}
GUI.color = new Color(.95f, .95f, .3f, 1f);
bool inputShowWarning = GUILayout.Toggle(showWarning, "Warning", GuiStyles.SelectableButton(), GUILayout.Width(80));
if (inputShowWarning != showWarning)
{
showWarning = inputShowWarning;
MapFilter();
}
GUI.color = new Color(.5f, .75f, .5f, 1f);
bool inputShowInfo = GUILayout.Toggle(showInfo, "Debug", GuiStyles.SelectableButton(), GUILayout.Width(80));
if (inputShowInfo != showInfo)
{
showInfo = inputShowInfo;
MapFilter();
}
GUI.color = mainColor;

    GUILayout.EndHorizontal();
    if (mIsFiltered)
    {
        GUILayout.Label("Find " + mShowLogEntries.Count + " matching logs", GUILayout.Height(20));
    }
    else
    {
        GUILayout.Label("Total " + mLogEntries.Count + " logs", GUILayout.Height(20));
    }
}
void MapFilter()
{
// The unfiltered case reuses the list instead of copying it, so the view stays live.
if (string.IsNullOrEmpty(filter) && showError && showWarning && showInfo)
{
    mShowLogEntries = mLogEntries;
    mIsFiltered = false;
}
else
{
    // The filtered case takes a snapshot of the matching entries.
    mShowLogEntries = mLogEntries.Where(IsInFilter).ToList();
    mIsFiltered = true;
}
}
void DisplayLogEntry(LogEntry Entry, int Order)
{
GUIStyle style;
// Rows alternate between plain and dark backgrounds by their index in the shown list.
if (Order % 2 == 0)
    style = GuiStyles.PlainBackground();
else style = GuiStyles.DarkBackground();

    GUILayout.BeginHorizontal(style);
    // Saved so the per-type colour tints only this row's labels.
    var color = GUI.color;
    switch (Entry.GetLogType())
    {
        case LogType.Error:
        case LogType.Exception:
            GUILayout.Label(mErrorIcon, GuiStyles.IconImage());
            GUI.color = Color.red;
            break;
        case LogType.Warning:
            GUILayout.Label(mWarningIcon, GuiStyles.IconImage());
            GUI.color = Color.yellow;
            break;
        case LogType.Assert:
        case LogType.Log:
            GUILayout.Label(mInfoIcon, GuiStyles.IconImage());
            GUI.color = Color.white;
            break;
    }
    // The time uses DateTime's default string form.
    GUILayout.Label(Entry.GetTime() + " | " + Entry.GetMessage());
    GUILayout.Label(Entry.GetStackTrace());
    GUI.color = color;
    GUILayout.EndHorizontal();
}
/// <summary>
/// Trims the oldest entries first. With memoryLimit 2000 and 2000 entries, RemoveRange drops 1 and
/// the Add leaves 2000.
/// </summary>
void PushLog(LogEntry Entry)
{
if (mLogEntries.Count >= memoryLimit)
{
    mLogEntries.RemoveRange(0, mLogEntries.Count - memoryLimit + 1);
}
mLogEntries.Add(Entry);
}
void OnLogMessageReceived(string Message, string StackTrace, LogType Type)
{
var logEntry = new LogEntry();
logEntry.SetLogType(Type);
// Stamped with local time when the handler runs.
logEntry.SetTime(DateTime.Now);
logEntry.SetMessage(Message);
logEntry.SetStackTrace(StackTrace);
PushLog(logEntry);
// Only Error and Exception raise the flag; Assert does not.
if (Type == LogType.Error || Type == LogType.Exception)
    mErrorLogged = true;
}
bool IsInFilter(LogEntry Entry)
{
// Case-insensitive substring match on the message only. An empty filter matches everything, so
// severity alone decides.
if (!Entry.GetMessage().ToLower().Contains(filter.ToLower()))
    return false;
// Error and Exception share the Error toggle, and Assert falls under the Debug (showInfo) toggle
// below.
if (showError && (Entry.GetLogType() == LogType.Error || Entry.GetLogType() == LogType.Exception))
    return true;
if (showWarning && Entry.GetLogType() == LogType.Warning)
    return true;
if (showInfo && (Entry.GetLogType() == LogType.Log || Entry.GetLogType() == LogType.Assert))
    return true;
return false;
}
}
}
namespace Diagnostics
{
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;
using Nirvana;
[Serializable]
sealed class MemoryPanel : IUpdatableFeature, IBenchPage
{
/// <summary>
/// Changed through DrawDock, which also raises the dirty flag.
/// </summary>
[EnumLabel]
[Header("Dock Display Configuration")]
[Tooltip("The dock anchor.")]
[SerializeField]
DiagnosticsDockAnchor dockAnchor;

/// <summary>
/// GetStatusColor compares the used-to-reserved memory ratio with this value: below it the colour
/// is green.
/// </summary>
[SerializeField]
[Range(0f, 1f)]
[Tooltip("If FPS will drop below this value, the fps will mark as warning.")]
[Header("Memory Statistics Configuration")]
float warningMemoryPercent = .6f;

/// <summary>
/// At or above this ratio the colour is red; between the two thresholds it is orange.
/// </summary>
[Range(0f, 1f)]
[SerializeField]
[Tooltip("If FPS will be equal or less this value, the fps will mark as critical.")]
float criticalMemoryPercent = .85f;

[SerializeField]
[Tooltip("The font size of simple panel.")]
int dockFontSize = 12;

[Tooltip("Whether dock the total memory usage to anchor.")]
[SerializeField]
bool dockTotalMemory = true;

[Tooltip("Whether dock the mono memory usage to anchor.")]
[SerializeField]
bool dockMonoMemory = true;
/// <summary>
/// Starts true so the first check builds the dock text; DrawDock raises it and only SetIsDirty
/// clears it.
/// </summary>
bool mNeedUpdateContent = true;
/// <summary>
/// Reused on every build and emptied with Remove(0, Length) before appending.
/// </summary>
StringBuilder mMemoryText = new StringBuilder();

public
DiagnosticsDockAnchor GetDockAnchor()
{
return dockAnchor;
}
public
bool IsDirty()
{
return mNeedUpdateContent;
}
public
void SetIsDirty(bool value)
{
mNeedUpdateContent = value;
}
public
string GetTitle()
{
return "Memory";
}
public
string BuildDockText()
{
// Without profiler support only a red notice at the configured size is returned.
if (!Profiler.supported)
{
    mMemoryText.Remove(0, mMemoryText.Length);
    mMemoryText.Append("<size=");
    mMemoryText.Append(dockFontSize);
    mMemoryText.Append("><color=#FF4747FF><b>The unity profiler is disabled, can not show memory information.</b></color></size>");
    return mMemoryText.ToString();
}
mMemoryText.Remove(0, mMemoryText.Length);
mMemoryText.Append("<size=");
mMemoryText.Append(dockFontSize);
mMemoryText.Append('>');
// Each enabled section ends in a newline; with both disabled only the size tags remain.
if (dockTotalMemory)
{
    mMemoryText.Append("<color=#47FF6EFF><b>Total Allocated: ");
    // Integer division by 1048576 gives whole MB, truncated; 157,286,399 bytes shows as 149.
    mMemoryText.Append(Profiler.GetTotalAllocatedMemoryLong() / 1048576);
    mMemoryText.Append(" / ");
    mMemoryText.Append(Profiler.GetTotalReservedMemoryLong() / 1048576);
    mMemoryText.Append("MB</b></color>\n");
}
if (dockMonoMemory)
{
    mMemoryText.Append("<color=#47FF6EFF><b>Mono: ");
    mMemoryText.Append(Profiler.GetMonoUsedSizeLong() / 1048576);
    mMemoryText.Append(" / ");
    mMemoryText.Append(Profiler.GetMonoHeapSizeLong() / 1048576);
    mMemoryText.Append("MB</b></color>\n");
}
mMemoryText.Append("</size>");
return mMemoryText.ToString();
}
public
void DrawPanel()
{
GUILayout.Label("Statistics: ");
GUILayout.BeginVertical(GUI.skin.textArea);
DrawMemoryStatistics();
GUILayout.EndVertical();

    GUILayout.Label("Docker: ");
    GUILayout.BeginVertical(GUI.skin.textArea);
    DrawDock();
    GUILayout.EndVertical();
}
void DrawMemoryStatistics()
{
if (Profiler.supported)
{
    GUILayout.BeginHorizontal();
    ShowMemoryProgress("Mono Memory Usage", Profiler.GetMonoUsedSizeLong(), Profiler.GetMonoHeapSizeLong());
    ShowMemoryProgress("Memory Usage", Profiler.GetTotalAllocatedMemoryLong(), Profiler.GetTotalReservedMemoryLong());
    GUILayout.EndHorizontal();
}
else GUILayout.Label("<color=#FF4747FF><b>The unity profiler is disabled, can not show memory information.</b></color>");
// The sliders write the thresholds back every frame, so the colours change at once; nothing keeps
// warning below critical.
warningMemoryPercent = GuiWidgets.DrawSlider(warningMemoryPercent, "Memory Warning Percent: ", 0f, 1f);
criticalMemoryPercent = GuiWidgets.DrawSlider(criticalMemoryPercent, "Critical Warning Percent: ", 0f, 1f);
GUILayout.BeginHorizontal();
if (GUILayout.Button("Collect GC", GuiStyles.ButtonStyle()))
{
    GC.Collect();
}
if (GUILayout.Button("Unload Unused Assets", GuiStyles.ButtonStyle()))
{
    // Starts an unload operation that is not waited on here.
    Resources.UnloadUnusedAssets();
}
GUILayout.EndHorizontal();
}
void DrawDock()
{
DiagnosticsDockAnchor inputDockAnchor = GuiWidgets.DrawDockerRibbon(dockAnchor, "Memory Anchor: ");
if (dockAnchor != inputDockAnchor)
{
    mNeedUpdateContent = true;
    dockAnchor = inputDockAnchor;
}

    // The slider returns a float and the cast truncates, so 12.9 becomes 12 and the dirty flag is
    // set only when the whole number changes.
    int inputDockFontSize = (int)GuiWidgets.DrawSlider(dockFontSize, "Dock Font Size", 5f, 25f);
    if (dockFontSize != inputDockFontSize)
    {
        mNeedUpdateContent = true;
        dockFontSize = inputDockFontSize;
    }

    bool inputDockTotalMemory = GuiWidgets.DrawBoolToggle(dockTotalMemory, "Dock Total Memory: ");
    if (dockTotalMemory != inputDockTotalMemory)
    {
        mNeedUpdateContent = true;
        dockTotalMemory = inputDockTotalMemory;
    }

    bool inputDockMonoMemory = GuiWidgets.DrawBoolToggle(dockMonoMemory, "Dock Mono Memory: ");
    if (dockMonoMemory != inputDockMonoMemory)
    {
        mNeedUpdateContent = true;
        dockMonoMemory = inputDockMonoMemory;
    }
}
void ShowMemoryProgress(string Label, long Used, long Reserved)
{
GUILayout.BeginVertical();
GUILayout.Label(Label, GuiStyles.HeaderLabel());
// The ratio scales both the bar and the spacer that moves the Used label to the bar's end; 300 MB
// used of 400 MB gives 0.75, a 150-pixel bar and a 150-pixel offset.
float percent = (float)Used / Reserved;
GUILayout.BeginHorizontal(GUILayout.Width(200));
var percentText = string.Format("<color=#{0}>Total: <b>{1}</b>MB</color>", GetStatusColor(percent), Reserved / 1048576);
GUILayout.Label(percentText, GuiStyles.CaptionLabel());
GUILayout.EndHorizontal();
GuiWidgets.DrawHorizontalBar(200 * percent, 200f, 15f);
GUILayout.BeginHorizontal(GUILayout.Width(200));
GUILayout.Space(200 * percent);
percentText = string.Format("<color=#{0}>Used: <b>{1}</b>MB</color>", GetStatusColor(percent), Used / 1048576);
GUILayout.Label(percentText, GuiStyles.SmallLabel());
GUILayout.EndHorizontal();
GUILayout.EndVertical();
}
string GetStatusColor(float Percent)
{
if (Percent < warningMemoryPercent)
    return "47FF6EFF";
if (Percent < criticalMemoryPercent)
    return "FFAD1CFF";
return "FF4747FF";
}
}
}
