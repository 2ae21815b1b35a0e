// Stand-in for the Autodesk Revit API (not the real library): what external applications and commands implement,
// and what Revit hands them.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    /// <summary>What Revit hands an external command.</summary>
    public class ExternalCommandData
    {
        /// <summary>Stand-in: a host running a command creates this.</summary>
        public ExternalCommandData(UIApplication application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public UIApplication Application { get; }

        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();

        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    /// <summary>Identifies the add-in a command belongs to.</summary>
    public class AddInId
    {
        private readonly string _name;

        public AddInId(Guid value) : this(value, string.Empty)
        {
        }

        /// <summary>Stand-in: Revit reads the name from the add-in manifest; the host passes it here.</summary>
        public AddInId(Guid value, string name)
        {
            GUID = value;
            _name = name ?? string.Empty;
        }

        public Guid GUID { get; }

        public Guid GetGUID() => GUID;

        public string GetAddInName() => _name;
    }

    /// <summary>The buttons of Revit's common message boxes.</summary>
    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
    }

    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8,
    }

    /// <summary>
    /// Revit's message box. The stand-in shows nothing: it records every dialog in <see cref="ShownDialogs"/> and
    /// answers with <see cref="DefaultResult"/>, which a host or test sets.
    /// </summary>
    public class TaskDialog
    {
        private static readonly List<(string Title, string MainInstruction)> Shown = new List<(string, string)>();

        /// <summary>Stand-in: the answer every dialog gets.</summary>
        public static TaskDialogResult DefaultResult { get; set; } = TaskDialogResult.Close;

        /// <summary>Stand-in: the dialogs shown so far (title and main instruction), oldest first.</summary>
        public static IReadOnlyList<(string Title, string MainInstruction)> ShownDialogs
        {
            get
            {
                lock (Shown)
                    return Shown.ToArray();
            }
        }

        /// <summary>Stand-in: forgets the dialogs shown so far.</summary>
        public static void ClearShownDialogs()
        {
            lock (Shown)
                Shown.Clear();
        }

        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, TaskDialogCommonButtons.Close);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            lock (Shown)
                Shown.Add((title ?? string.Empty, mainInstruction ?? string.Empty));

            return DefaultResult;
        }
    }
}
