using System;
using Telmelia.BIM.Shared.Process;
using Xunit;

namespace Telmelia.BIM.Shared.Tests;

public sealed class ArgumentReaderTests
{
    [Fact]
    public void ArgumentsWrittenForAProgramAreReadBack()
    {
        var writer = new ArgumentWriter();
        writer.AddStringParameter("Settings", @"C:\Users\x\Settings\");
        writer.AddDoubleParameter("Width", 1234.5);
        writer.AddIntParameter("ProcessId", 4711);
        writer.AddBoolParameter("LaunchConsole", true);

        // The chain is what a launched program gets on its command line; a trailing backslash is
        // doubled so it does not escape the closing quote.
        Assert.Contains("\"SETTINGS?C:\\Users\\x\\Settings\\\\\" ", writer.AsParameterChain());

        var reader = new ArgumentReader(writer.Arguments);
        Assert.Equal(@"C:\Users\x\Settings\", reader.GetStringParameter("settings"));
        Assert.Equal(1234.5, reader.GetDoubleParameter("WIDTH"));
        Assert.Equal(4711, reader.GetIntParameter("ProcessId"));
        Assert.True(reader.GetBoolParameter("LaunchConsole"));
        // A missing key gives the default.
        Assert.Equal("de-DE", reader.GetStringParameter("Language", "de-DE"));
        Assert.False(reader.GetBoolParameter("DebugSession"));
    }

    [Fact]
    public void OnlyKeyValuePairsCount()
    {
        var reader = new ArgumentReader(new[] { "plain", "A?1?2", " Mode ?Edit", "EndpointTag:x" });

        Assert.Equal("Edit", reader.GetStringParameter("MODE"));
        Assert.Null(reader.GetStringParameter("A"));
        Assert.Single(reader.SplitArguments());
        // Another splitter reads other pairs.
        Assert.Equal("x", new ArgumentReader(new[] { "EndpointTag:x" }, ':').GetStringParameter("endpointtag"));
    }

    [Fact]
    public void RepeatedKeyThrows()
    {
        var reader = new ArgumentReader(new[] { "ApiPath?C:\\a", "apipath?C:\\b", "Language?de-DE" });

        var exception = Assert.Throws<Exception>(() => reader.GetStringParameter("ApiPath"));
        Assert.Contains("APIPATH", exception.Message);
        // Every lookup splits the whole list again, so an unrelated key throws as well.
        Assert.Throws<Exception>(() => reader.GetStringParameter("Language"));
    }

    [Fact]
    public void MalformedValueThrowsInsteadOfDefault()
    {
        var reader = new ArgumentReader(new[] { "Width?wide", "ApiVersion?three" });

        Assert.Throws<FormatException>(() => reader.GetDoubleParameter("Width", 1));
        Assert.Throws<FormatException>(() => reader.GetIntParameter("ApiVersion", 2));
    }
}
