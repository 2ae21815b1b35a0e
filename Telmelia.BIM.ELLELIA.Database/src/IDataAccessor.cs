/*
 * Disposable read access over an IDbConnection: suite definitions, a suite per definition,
 * parameter groups and values, blocks by id, and a LogQueries switch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Telmelia.BIM.ELLELIA.Database.Model;

namespace Telmelia.BIM.ELLELIA.Database
{
    public interface IDataAccessor : IDisposable
    {
        bool LogQueries { get; set; }

        IDbConnection Connection { get; }

        IEnumerable<SuiteDefinition> GetSuiteDefinitions();

        Suite GetSuiteBy(SuiteDefinition suiteDefinition);

        IEnumerable<ParameterGroup> GetGroups();

        IEnumerable<ParameterValue> GetParameters();

        Block GetBlockBy(int blockId);
    }
}
