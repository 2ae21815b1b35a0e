/*
 * Declares a run of empty command classes, SlotCommand0958 through SlotCommand1000, nested in
 * SlotCommandDefinitions. Each one is sealed, derives from SlotCommandBase and is marked with
 * manual transaction and manual regeneration. None adds anything beyond a public parameterless
 * constructor, so all behaviour comes from SlotCommandBase and the classes differ only in their
 * names. Because Revit binds an external command to a full class name, each name gives a separate
 * command type that can be bound. SlotCommandReflector finds these classes by scanning an assembly
 * for non-abstract subclasses of SlotCommandBase, so a class added here with that base is picked
 * up by that scan.
 */
using Autodesk.Revit.Attributes;

using Telmelia.BIM.Revit.PluginHandler.Commands.LogiDll;

namespace Telmelia.BIM.Revit.PluginHandler
{
	public sealed partial class SlotCommandDefinitions
	{
		/// <summary>
		/// TransactionMode.Manual tells Revit not to open a transaction around the command, so any
		/// model change made while it runs must happen inside a transaction the command opens
		/// itself. RegenerationOption.Manual is the matching regeneration setting, and every class
		/// below carries the same pair.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0958 : SlotCommandBase
		{
			/// <summary>
			/// The public parameterless constructor lets the type be created without arguments, as
			/// Revit does for external command classes. It does no work, so any construction state
			/// lives in SlotCommandBase.
			/// </summary>
			public SlotCommand0958()
			{ }
		}

		/// <summary>
		/// Nested types get reflection full names with a plus sign, so this one is
		/// Telmelia.BIM.Revit.PluginHandler.SlotCommandDefinitions+SlotCommand0959. That whole
		/// string, not the short name, is what identifies the class.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0959 : SlotCommandBase
		{
			public SlotCommand0959()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0960 : SlotCommandBase
		{
			public SlotCommand0960()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0961 : SlotCommandBase
		{
			public SlotCommand0961()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0962 : SlotCommandBase
		{
			public SlotCommand0962()
			{ }
		}

		/// <summary>
		/// Renaming or removing one of these classes changes or drops a full class name, so
		/// anything that refers to that name no longer resolves to a command.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0963 : SlotCommandBase
		{
			public SlotCommand0963()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0964 : SlotCommandBase
		{
			public SlotCommand0964()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0965 : SlotCommandBase
		{
			public SlotCommand0965()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0966 : SlotCommandBase
		{
			public SlotCommand0966()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0967 : SlotCommandBase
		{
			public SlotCommand0967()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0968 : SlotCommandBase
		{
			public SlotCommand0968()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0969 : SlotCommandBase
		{
			public SlotCommand0969()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0970 : SlotCommandBase
		{
			public SlotCommand0970()
			{ }
		}

		/// <summary>
		/// The numbers are zero-padded to four digits, so the names also sort in numeric order as
		/// plain strings, for example 0999 before 1000.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0971 : SlotCommandBase
		{
			public SlotCommand0971()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0972 : SlotCommandBase
		{
			public SlotCommand0972()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0973 : SlotCommandBase
		{
			public SlotCommand0973()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0974 : SlotCommandBase
		{
			public SlotCommand0974()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0975 : SlotCommandBase
		{
			public SlotCommand0975()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0976 : SlotCommandBase
		{
			public SlotCommand0976()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0977 : SlotCommandBase
		{
			public SlotCommand0977()
			{ }
		}

		/// <summary>
		/// sealed stops other classes from deriving from a slot. Such a subclass would be one more
		/// non-abstract subclass of SlotCommandBase, and SlotCommandReflector would pick it up as
		/// an extra command type.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0978 : SlotCommandBase
		{
			public SlotCommand0978()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0979 : SlotCommandBase
		{
			public SlotCommand0979()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0980 : SlotCommandBase
		{
			public SlotCommand0980()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0981 : SlotCommandBase
		{
			public SlotCommand0981()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0982 : SlotCommandBase
		{
			public SlotCommand0982()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0983 : SlotCommandBase
		{
			public SlotCommand0983()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0984 : SlotCommandBase
		{
			public SlotCommand0984()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0985 : SlotCommandBase
		{
			public SlotCommand0985()
			{ }
		}

		/// <summary>
		/// Nesting keeps all slots under one outer type, but Assembly.DefinedTypes still lists
		/// nested types, so the nesting does not hide them from the scan.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0986 : SlotCommandBase
		{
			public SlotCommand0986()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0987 : SlotCommandBase
		{
			public SlotCommand0987()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0988 : SlotCommandBase
		{
			public SlotCommand0988()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0989 : SlotCommandBase
		{
			public SlotCommand0989()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0990 : SlotCommandBase
		{
			public SlotCommand0990()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0991 : SlotCommandBase
		{
			public SlotCommand0991()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0992 : SlotCommandBase
		{
			public SlotCommand0992()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0993 : SlotCommandBase
		{
			public SlotCommand0993()
			{ }
		}

		/// <summary>
		/// Because each class exists only for its name, two slots given the same name would not
		/// compile, even across parts of the partial class, which keeps every number unique.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0994 : SlotCommandBase
		{
			public SlotCommand0994()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0995 : SlotCommandBase
		{
			public SlotCommand0995()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0996 : SlotCommandBase
		{
			public SlotCommand0996()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0997 : SlotCommandBase
		{
			public SlotCommand0997()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0998 : SlotCommandBase
		{
			public SlotCommand0998()
			{ }
		}

		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand0999 : SlotCommandBase
		{
			public SlotCommand0999()
			{ }
		}

		/// <summary>
		/// SlotCommand1000 closes this run. A new slot copies the block with the next number and
		/// the same two attributes, since the scan looks only at the base class and would also pick
		/// up a class that lacked them.
		/// </summary>
		[Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
		public sealed class SlotCommand1000 : SlotCommandBase
		{
			public SlotCommand1000()
			{ }
		}
    }
}
