/*
 * Serializes a logger into an indented XML document together with a snapshot of the running
 * process, environment and loaded assemblies. ExportToFile opens a file stream and hands it to
 * ExportToStream, which writes a Logger root element whose attributes come first, followed by
 * Process, Environment, AppDomain, LogModes and LogEntries children in that order. Each private
 * Write method opens its own element, fills it and closes it, so they are called only while the
 * writer is inside the root element.
 */
using System;
using System.Diagnostics;
using Telmelia.BIM.Shared.Logging.Extensions;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Telmelia.BIM.Shared.Logging.IO {
    public static class LoggerExporter {
        public static void ExportToFile(string filename, Logger logger) {
            if(filename is null)
                throw new ArgumentNullException(nameof(filename));
            if(logger is null)
                throw new ArgumentNullException(nameof(logger));

            // FileMode.Create replaces the contents of an existing file, and the using declaration
            // closes the file once ExportToStream has returned.
            using var fileStream = new FileStream(filename, FileMode.Create);
            ExportToStream(fileStream, logger);
        }

        public static void ExportToStream(Stream stream, Logger logger) {
            if(stream is null)
                throw new ArgumentNullException(nameof(stream));
            if(logger is null)
                throw new ArgumentNullException(nameof(logger));
            // CloseOutput is left at its default of false, so disposing the writer flushes it
            // without closing the caller's stream.
            var xmlWriterSettings = new XmlWriterSettings {
                Indent = true,
                IndentChars = "  "
            };

            // Both sequences are materialized once, so the Count attribute and the written
            // LogEntry elements come from the same enumeration of the logger.
            var logModes = logger.LogModes.ToList();
            var logEntries = logger.ToList();

            // The using declaration disposes the writer at the end of the method, after
            // WriteEndDocument, which flushes any buffered output.
            using var writer = XmlWriter.Create(stream, xmlWriterSettings);
            writer.WriteStartDocument();
            writer.WriteStartElement("Logger");

            // Root attributes must be written before any child element, because XmlWriter throws
            // once element content has started; that is why they precede the Write helpers.
            writer.WriteAttributeString("Name", logger.Name);
            writer.WriteAttributeString("Count", logEntries.Count.ToString());
            writer.WriteAttributeString("Capacity", logger.Capacity.ToString());

            WriteProcess(writer);
            WriteEnvironment(writer);
            WriteAppDomain(writer);
            WriteLogModes(writer, logModes);
            WriteLogEntries(writer, logEntries);

            writer.WriteEndElement();
            writer.WriteEndDocument();
        }

        /// <summary>
        /// Each mode is written under its member name; AsDisplaybleString throws for a value
        /// outside the named members, which aborts the export.
        /// </summary>
        private static void WriteLogModes(XmlWriter writer, System.Collections.Generic.IReadOnlyList<LogMode> logModes) {
            writer.WriteStartElement("LogModes");

            foreach(var entry in logModes)
                writer.WriteElementString("LogMode", entry.AsDisplaybleString());

            writer.WriteEndElement();
        }

        private static void WriteLogEntries(XmlWriter writer, System.Collections.Generic.IReadOnlyList<LogEntry> logEntries) {
            writer.WriteStartElement("LogEntries");

            foreach(var entry in logEntries) {
                writer.WriteStartElement("LogEntry");

                // The fraction of a second follows a colon rather than a dot and has four digits,
                // giving ten-thousandths of a second.
                writer.WriteElementString("DateTime", entry.DateTime.ToString("yyyy-MM-dd HH:mm:ss:ffff"));
                writer.WriteElementString("TimeStamp", entry.TimeStamp.ToString());
                writer.WriteElementString("Priority", entry.Priority.AsDisplaybleString());
                writer.WriteElementString("Message", entry.Message);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private static void WriteProcess(XmlWriter writer) {
            writer.WriteStartElement("Process");

            var process = System.Diagnostics.Process.GetCurrentProcess();
            // Id and SessionId are attributes, so they are written before the child elements for
            // the same ordering reason as the root.
            writer.WriteAttributeString("Id", process.Id.ToString());
            writer.WriteAttributeString("SessionId", process.SessionId.ToString());
            writer.WriteElementString("ProcessName", process.ProcessName);
            writer.WriteElementString("MachineName", process.MachineName);
            writer.WriteElementString("MainWindowTitle", process.MainWindowTitle);

            writer.WriteEndElement();
        }

        private static void WriteAppDomain(XmlWriter writer) {
            writer.WriteStartElement("AppDomain");

            var appDomain = AppDomain.CurrentDomain;
            writer.WriteAttributeString("Id", appDomain.Id.ToString());
            writer.WriteElementString("FriendlyName", appDomain.FriendlyName);
            writer.WriteElementString("BaseDirectory", appDomain.BaseDirectory);
            writer.WriteElementString("DynamicDirectory", appDomain.DynamicDirectory);
            
            writer.WriteStartElement("ExecutingAssembly");
            // GetExecutingAssembly returns the assembly that contains this exporter, which is not
            // necessarily the application's entry assembly.
            WriteAssembly(writer, Assembly.GetExecutingAssembly());
            writer.WriteEndElement();

            writer.WriteStartElement("Assemblies");

            // Sorting by FullName gives a fixed order, so exports taken at different times can be
            // compared directly.
            var assemblies = appDomain.GetAssemblies().OrderBy(assembly => assembly.FullName).ToList();
            foreach(var entry in assemblies)
                WriteAssembly(writer, entry);

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        private static void WriteAssembly(XmlWriter writer, Assembly assembly) {
            writer.WriteStartElement("Assembly");

            writer.WriteElementString("FullName", assembly.FullName);
            writer.WriteElementString("IsDynamic", assembly.IsDynamic.ToString());
            // Location is not supported on dynamic assemblies, so an empty string is written for
            // them instead of reading the property.
            writer.WriteElementString("Location", assembly.IsDynamic ? string.Empty : assembly.Location);
            writer.WriteElementString("IsFullyTrusted", assembly.IsFullyTrusted.ToString());

            var assemblyName = assembly.GetName();
            writer.WriteStartElement("AssemblyName");

            writer.WriteElementString("CultureName", assemblyName.CultureName);
            // AssemblyName.Version can be null; the null-conditional call then yields an empty
            // element instead of failing.
            writer.WriteElementString("Version", assemblyName.Version?.ToString() ?? string.Empty);
            
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static void WriteEnvironment(XmlWriter writer) {
            writer.WriteStartElement("Environment");

            writer.WriteElementString("CurrentDirectory", Environment.CurrentDirectory);
            writer.WriteElementString("CommandLine", Environment.CommandLine);
            writer.WriteElementString("Is64BitProcess", Environment.Is64BitProcess.ToString());
            writer.WriteElementString("Is64BitOperatingSystem", Environment.Is64BitOperatingSystem.ToString());
            writer.WriteElementString("CLRVersion", Environment.Version.ToString());

            var operatingSystem = Environment.OSVersion;
            // The operating system details form a nested OSVersion element that is closed before
            // the enclosing Environment element.
            writer.WriteStartElement("OSVersion");

            writer.WriteElementString("VersionString", operatingSystem.VersionString);
            writer.WriteElementString("ServicePack", operatingSystem.ServicePack);
            writer.WriteElementString("Version", operatingSystem.Version.ToString());

            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
