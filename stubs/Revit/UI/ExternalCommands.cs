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
        internal ExternalCommandData(UIApplication application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public UIApplication Application { get; }
    }

    /// <summary>Identifies the add-in a command belongs to.</summary>
    public class AddInId
    {
        private readonly string _name;

        /// <summary>Stand-in: Revit reads the name from the add-in manifest; the host passes it here.</summary>
        public AddInId(Guid value, string name)
        {
            _name = name ?? string.Empty;
        }

        public string GetAddInName() => _name;
    }

    public enum TaskDialogResult
    {
        Close = 8,
    }

    /// <summary>
    /// Revit's message box with its one button, Close. The stand-in shows nothing: it records every dialog in
    /// <see cref="ShownDialogs"/>; the user closes it.
    /// </summary>
    public static class TaskDialog
    {
        private static readonly List<(string Title, string MainInstruction)> Shown = new List<(string, string)>();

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

        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            lock (Shown)
                Shown.Add((title ?? string.Empty, mainInstruction ?? string.Empty));

            return TaskDialogResult.Close;
        }
    }
}
