/*
 * Reads suite definitions, complete suites with their sections, fillings, colors and restrictions,
 * parameter groups and values, and drawing blocks from one SQLite connection, and builds model
 * objects from the rows. The constructor opens the connection and hooks its trace event, which
 * logs statements only while LogQueries is set. Most readers are lazy iterators that keep their
 * command and reader open until enumeration ends, and many run further queries on the same
 * connection for each row, so nested results are materialised with ToList. GetSuiteBy drives the
 * heaviest path and loads fillings and colors first, because sections and model colors look them
 * up by ID. Dispose detaches the trace handler and releases the connection, after which no query
 * method can run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;

using Telmelia.BIM.ELLELIA.Database.Factories;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.Database.Model.BlockElements;
using Telmelia.BIM.Shared.Collections;
using Telmelia.BIM.Shared.Logging;
using Telmelia.BIM.Shared.LogiKal;

namespace Telmelia.BIM.ELLELIA.Database.Sqlite;

public sealed class DataAccessorSqlite : IDataAccessor
{
    /// <summary>
    /// Running count of statements logged by TraceDatabase. It grows only while LogQueries is true
    /// and is never reset, so the number in each message counts logged queries over the accessor's
    /// lifetime, not all executed queries.
    /// </summary>
    private int _loggedQueries;

    /// <summary>
    /// Set in the constructor and cleared to null by Dispose. Every query method dereferences it
    /// with the null-forgiving operator, so none of them may run after disposal.
    /// </summary>
    private SQLiteConnection? _connection;

    /// <summary>
    /// Read on each trace event, so a change takes effect for the next executed statement.
    /// </summary>
    public bool LogQueries { get; set; }

    /// <summary>
    /// Exposes the same connection the accessor queries through; after Dispose the field is null,
    /// so this returns null.
    /// </summary>
    public IDbConnection Connection => _connection!;

    /// <summary>
    /// Opens the connection right away, so a bad connection string or unreachable file fails here
    /// rather than on the first query.
    /// </summary>
    public DataAccessorSqlite(string connectionString)
    {
        // A null string throws ArgumentNullException before any connection object is created.
        ArgumentNullException.ThrowIfNull(connectionString);

        _connection = new(connectionString);

        if (_connection.State != ConnectionState.Open)
        {
            _connection.Open();
        }

        // The handler is removed again in Dispose, so the connection keeps no reference back to
        // this accessor once released.
        _connection.Trace += TraceDatabase;
    }

    /// <summary>
    /// Handles the connection's Trace event, which fires for executed statements. It returns at
    /// once unless LogQueries is set.
    /// </summary>
    private void TraceDatabase(object sender, TraceEventArgs traceEventArgs)
    {
        if (!LogQueries)
        {
            return;
        }

        // Incremented before the message is built, so the first logged query reports 1.
        _loggedQueries++;

        // Sends one message through the shared logger with the database file name, the running
        // count and the statement text, separated by blank lines.
        LoggerSingleton.Instance.AddMessage("Database Trace" + Environment.NewLine + Environment.NewLine +
                                            "Database File: " + Environment.NewLine +
                                            _connection!.FileName + Environment.NewLine + Environment.NewLine +
                                            "Queries on Database: " + _loggedQueries + Environment.NewLine +
                                            Environment.NewLine +
                                            "Database Query: " + Environment.NewLine + traceEventArgs.Statement);
    }

    /// <summary>
    /// Lazily yields one definition per TSystem row. For each row it runs two more queries on the
    /// same connection while the outer reader stays open. The command and reader are disposed only
    /// when enumeration finishes or the enumerator is disposed.
    /// </summary>
    public IEnumerable<SuiteDefinition> GetSuiteDefinitions()
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, RestrictionSetID, 
                    Name, Series, Series_mime, Picture, 
                    IsCurtainWall, Licensing, Alias, 
                    Material, PermanentGuid, RandomGuid FROM TSystem";

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);
            var restrictionSetId = reader.GetInt32(1);

            var name = reader.GetString(2);
            var series = reader.GetString(3);
            var seriesMime = reader.GetString(4);

            // The series text and its mime type column are paired into one MimeText value.
            var seriesText = new MimeText(series, seriesMime);

            var picture = reader.GetNullableString(5);
            var isCurtainWall = reader.GetBoolean(6);

            // The integer column is turned into its decimal text and parsed back as a LicenseMode.
            // Enum.Parse accepts numeric text even when no named member has that value, so a
            // column value of 3 becomes (LicenseMode)3.
            var licensing = (LicenseMode) Enum.Parse(typeof(LicenseMode), reader.GetInt32(7).ToString());

            var alias = reader.GetString(8);

            // A direct cast, so any integer is accepted as a material type without a range check.
            var materialId = (LogiKalMaterialType) reader.GetInt32(9);
            var permanentGuid = reader.GetGuid(10);
            var randomGuid = reader.GetGuid(11);

            // Materialised here so the per-suite queries finish inside the current row, rather
            // than staying open as lazy sequences inside the yielded definition.
            var filterGroups = GetFilterGroupsBy(id).ToList();
            var filterParameters = GetFilterParametersBy(id).ToList();

            yield return new(id, restrictionSetId, name, seriesText, alias, picture, isCurtainWall, licensing, filterGroups, 
                filterParameters, materialId, permanentGuid, randomGuid);
        }
    }

    /// <summary>
    /// Builds a complete suite from its definition by running every per-suite query eagerly. The
    /// order matters because later steps consume lookups built by earlier ones. Throws
    /// ArgumentNullException if suiteDefinition is null.
    /// </summary>
    public Suite GetSuiteBy(SuiteDefinition suiteDefinition)
    {
        ArgumentNullException.ThrowIfNull(suiteDefinition);

        var suiteId = suiteDefinition.Id;

        // Restriction sets are fetched by the definition's RestrictionSetId, not by the suite ID.
        var restrictionSets = GetRestrictionSets(suiteDefinition.RestrictionSetId).ToList();
        var connections = GetConnections(suiteId).ToList();

        // ToDictionary throws ArgumentException if two suite parameter rows share a ParameterType,
        // so each type may appear only once per suite.
        var parameterLookup = GetSuiteParameters(suiteId).ToDictionary(item => item.ParameterType, item => item);

        // Fillings must load before sections, because GetAllSections resolves each side's filling
        // from this lookup by ID. Duplicate filling IDs throw here.
        var fillingLookup = GetFillings(suiteId).ToDictionary(item => item.Id, item => item);
        
        var fillingAssignments = FillingAssignmentFactory.Create(fillingLookup);

        // Every row in COLORS is loaded, whatever the suite, because both RAL and foil colors
        // resolve their color by ID from this lookup.
        var databaseColorLookup = GetDatabaseColors().ToDictionary(item => item.Id, item => item);

        // ToList forces the RAL count query and the foil query to run now. Any color ID missing
        // from the lookup throws KeyNotFoundException during this step.
        var modelColors = GetModelColorsBy(suiteId, databaseColorLookup).ToList();

        // Each section row triggers several further queries (relations, block references,
        // restriction sets and parameters), which makes this the most expensive step.
        var sections = GetAllSections(suiteId, fillingLookup).ToList();

        // OrderBy on a bool puts non-mirrored instances (false) before mirrored ones (true). LINQ
        // ordering is stable, so the factory's order is kept within each group.
        var sectionInstances = SectionInstanceFactory.Create(sections).OrderBy(sectionInstance => sectionInstance.IsInstanceMirrored).ToList();

        var liftAndSlideConfigurations = GetLiftAndSlideConfigurationsBy(suiteId).ToList();

        var suiteContent = SuiteContentFactory.Create(sections);

        // The dictionary of lists is retyped so that its values are exposed as
        // IReadOnlyCollection. Keys are the database sash types, and the values are the sub types
        // recorded for each.
        var usedSashTypes = GetUsedSashTypesBy(suiteId)
            .ToDictionary(item => item.Key, item => (IReadOnlyCollection<SashType>)item.Value);
        // Filling sash types are derived from the loaded sections and the suite's used sash types,
        // so both must exist before this call.
        var usedFillingSashTypes = FillingSashTypeFactory.GetUsedFillingSashTypes(sections, usedSashTypes)
            .ToDictionary(item => item.Key, item => (IReadOnlyCollection<DatabaseSashType>)item.Value);
        // The defaults are computed from the used filling sash types just built, which fixes the
        // order of these last two calls.
        var defaultFillingSashTypes = FillingSashTypeFactory.GetDefaultFillingSashTypes(usedFillingSashTypes, usedSashTypes)
            .ToDictionary(item => item.Key, item => item.Value);

        return new(suiteDefinition, suiteContent, parameterLookup, modelColors, sections, sectionInstances, liftAndSlideConfigurations, fillingLookup,
            fillingAssignments, usedSashTypes, usedFillingSashTypes, defaultFillingSashTypes, restrictionSets, connections);
    }

    /// <summary>
    /// Lazily yields every parameter group in GROUP_DEFINITIONS, with no suite filter.
    /// </summary>
    public IEnumerable<ParameterGroup> GetGroups()
    {
        using var command = _connection!.CreateCommand();

        command.CommandText =
            @"SELECT GROUP_DEFINITIONS.ID as GROUP_ID, GROUP_DEFINITIONS.NAME as GROUP_NAME, GROUP_DEFINITIONS.PICTURE as GROUP_PICTURE FROM GROUP_DEFINITIONS";

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var name = reader.GetString(1);
            var picture = reader.GetNullableString(2);

            yield return new(id, name, picture);
        }
    }

    /// <summary>
    /// Lazily yields every parameter value joined with its definition. The dictionary lives for one
    /// enumeration and caches definitions by ID, so values of the same definition share one
    /// ParameterDefinition instance. A second enumeration builds new instances.
    /// </summary>
    public IEnumerable<ParameterValue> GetParameters()
    {
        Dictionary<int, ParameterDefinition> parameterDefinitions = [];

        using var command = _connection!.CreateCommand();

        command.CommandText =
            @"SELECT PARAMETERVALUE_DEFINITIONS.ID as VALUE_ID, PARAMETERVALUE_DEFINITIONS.NAME as VALUE_NAME, 
                    PARAMETERVALUE_DEFINITIONS.DEFINITION_ID as DEFINITIONS_ID, PARAMETER_DEFINITIONS.NAME as DEFINITIONS_NAME
                    FROM PARAMETERVALUE_DEFINITIONS 
                    INNER JOIN PARAMETER_DEFINITIONS ON PARAMETERVALUE_DEFINITIONS.DEFINITION_ID = PARAMETER_DEFINITIONS.ID";
        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var valueId = reader.GetInt32(0);
            var valueName = reader.GetString(1);

            var definitionsId = reader.GetInt32(2);

            // The definition name column is read only on the first row of each definition ID;
            // later rows reuse the cached object. For example, rows (10, "A", def 3) and (11, "B",
            // def 3) both get the one definition built from the first row.
            if (!parameterDefinitions.TryGetValue(definitionsId, out var definition))
            {
                var definitionsName = reader.GetString(3);

                parameterDefinitions[definitionsId] = definition = new(definitionsId, definitionsName);
            }

            yield return new(valueId, valueName, definition);
        }
    }

    /// <summary>
    /// Yields each variant of the suite with the IDs of its sections. It runs one extra query per
    /// variant while the outer reader is still open.
    /// </summary>
    private IEnumerable<LiftAndSlideConfiguration> GetLiftAndSlideConfigurationsBy(int suiteId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT TVariant.ID, TVariant.Name
                    FROM TVariant WHERE TVariant.SystemId = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var name = reader.GetString(1);
            
            // Listed at once so the nested reader closes before the configuration is yielded.
            var sectionIds = GetSectionIdsForLiftAndSlideConfiguration(id).ToList();
            
            yield return new(id, name, sectionIds);
        }
    }

    /// <summary>
    /// Yields the section IDs linked to one variant, in database order, without removing
    /// duplicates.
    /// </summary>
    private IEnumerable<int> GetSectionIdsForLiftAndSlideConfiguration(int variantId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT SectionId
                    FROM TVariantRelations WHERE TVariantRelations.VariantId = @variantId";
        command.Parameters.AddWithValue("@variantId", variantId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            yield return reader.GetInt32(0);
        }
    }

    /// <summary>
    /// Unlike most readers here, this one reads eagerly. It groups sub types under their sash type
    /// through AddNested and returns the whole dictionary after the reader closes.
    /// </summary>
    private Dictionary<DatabaseSashType, List<SashType>> GetUsedSashTypesBy(int suiteId)
    {
        Dictionary<DatabaseSashType, List<SashType>> usedSashTypes = [];

        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT SashType, SubType FROM TUsedSashTypes WHERE SystemID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var sashType = (DatabaseSashType) reader.GetInt32(0);
            var subType = (SashType) reader.GetInt32(1);

            usedSashTypes.AddNested(sashType, subType);
        }

        return usedSashTypes;
    }

    /// <summary>
    /// Yields the miter connection rules of a suite. The four integer columns are cast straight to
    /// their enum types without validation.
    /// </summary>
    private IEnumerable<Connection> GetConnections(int suiteId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, ProfileType, InsertionType, ConnectionType, PassingOrientation 
                    FROM CONNECTIONS WHERE SystemID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var connectionId = reader.GetInt32(0);

            var profileType = (Model.Miter.ProfileType) reader.GetInt32(1);
            var insertionType = (Model.Miter.InsertionType) reader.GetInt32(2);
            var connectionType = (Model.Miter.ConnectionType) reader.GetInt32(3);
            var passingOrientation = (Model.Miter.PassingOrientation) reader.GetInt32(4);

            yield return new(connectionId, suiteId, profileType, insertionType, connectionType, passingOrientation);
        }
    }

    /// <summary>
    /// Yields the group IDs linked to a suite in SYSTEM_GROUP_CONNECTION.
    /// </summary>
    private IEnumerable<int> GetFilterGroupsBy(int suiteId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT SYSTEM_GROUP_CONNECTION.SYSTEM_ID as SYSTEM_ID,  SYSTEM_GROUP_CONNECTION.GROUP_ID as GROUP_ID 
                    FROM SYSTEM_GROUP_CONNECTION
                    WHERE SYSTEM_ID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            // The selected system ID column is read and discarded; only the group ID is returned.
            _ = reader.GetInt32(0);
            var groupId = reader.GetInt32(1);

            yield return groupId;
        }
    }

    /// <summary>
    /// Same shape as GetParameters, but a third join limits it to the values linked to one suite.
    /// The definition cache is again local to a single enumeration.
    /// </summary>
    private IEnumerable<ParameterValue> GetFilterParametersBy(int suiteId)
    {
        Dictionary<int, ParameterDefinition> parameterDefinitions = [];

        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT PARAMETERVALUE_DEFINITIONS.ID as VALUE_ID, PARAMETERVALUE_DEFINITIONS.NAME as VALUE_NAME, 
                    PARAMETERVALUE_DEFINITIONS.DEFINITION_ID as DEFINITIONS_ID, PARAMETER_DEFINITIONS.NAME as DEFINITIONS_NAME,
                    SYSTEM_PARAMETERVALUE_CONNECTION.SYSTEM_ID as SYSTEM_ID
                    FROM PARAMETERVALUE_DEFINITIONS 
                    INNER JOIN PARAMETER_DEFINITIONS ON PARAMETERVALUE_DEFINITIONS.DEFINITION_ID = PARAMETER_DEFINITIONS.ID
                    INNER JOIN SYSTEM_PARAMETERVALUE_CONNECTION ON PARAMETERVALUE_DEFINITIONS.ID = SYSTEM_PARAMETERVALUE_CONNECTION.VALUE_ID
                    WHERE SYSTEM_ID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var valueId = reader.GetInt32(0);
            var valueName = reader.GetString(1);

            var definitionsId = reader.GetInt32(2);

            if (!parameterDefinitions.TryGetValue(definitionsId, out var definition))
            {
                var definitionsName = reader.GetString(3);

                parameterDefinitions[definitionsId] = definition = new(definitionsId, definitionsName);
            }

            yield return new(valueId, valueName, definition);
        }
    }

    /// <summary>
    /// Yields the rows of one restriction set. Each row carries a sash type and sub type with an
    /// allowed width and height range as floats. An ID with no rows yields nothing.
    /// </summary>
    private IEnumerable<RestrictionSet> GetRestrictionSets(int restrictionSetId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, SashType, SubType, MinimumWidth, MaximumWidth, MinimumHeight, MaximumHeight 
                    FROM TRestrictions WHERE RestrictionSetID = @restrictionSetId";
        command.Parameters.AddWithValue("@restrictionSetId", restrictionSetId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var sashType = (DatabaseSashType) reader.GetInt32(1);
            var subType = (SashType) reader.GetInt32(2);

            var minimumWidth = reader.GetFloat(3);
            var maximumWidth = reader.GetFloat(4);
            var minimumHeight = reader.GetFloat(5);
            var maximumHeight = reader.GetFloat(6);

            // The row ID in column 0 is read last, at construction. The set ID stored on each row
            // is the one passed in, not a value read back from the row.
            yield return new(reader.GetInt32(0), restrictionSetId, sashType, subType, minimumWidth, maximumWidth, minimumHeight, maximumHeight);
        }
    }

    /// <summary>
    /// Yields the suite-level parameters and tags each one as SuiteParameter, separating them from
    /// section parameters of the same type.
    /// </summary>
    private IEnumerable<DatabaseParameter> GetSuiteParameters(int suiteId)
    {
        using var command = _connection!.CreateCommand();

        // The WHERE clause filters on SYSTEM_ID, the alias that the select list gives to
        // TSystemParameter.SystemId.
        command.CommandText = @"SELECT TSystemParameter.ID as PARAMETER_ID, 
                    TSystemParameter.Key as PARAMETER_KEY, 
                    TSystemParameter.Value as PARAMETER_VALUE, 
                    TSystemParameter.Value_mime as PARAMETER_VALUE_MIME, 
                    TSystemParameter.SystemId as SYSTEM_ID 
                    FROM TSystemParameter 
                    WHERE SYSTEM_ID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            // Key is cast to DatabaseParameterType, which GetSuiteBy uses as the lookup key.
            var key = (DatabaseParameterType) reader.GetInt32(1);

            var text = reader.GetString(2);
            var mimeType = reader.GetString(3);

            var markupText = new MimeText(text, mimeType);

            yield return new(id, DatabaseParameterTarget.SuiteParameter, key, markupText);
        }
    }

    /// <summary>
    /// Mirrors GetSuiteParameters for one section. It filters through the SECTION_ID alias and tags
    /// each row SectionParameter; GetAllSections turns the result into a lookup per section.
    /// </summary>
    private IEnumerable<DatabaseParameter> GetSectionParameters(int sectionId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT TSectionParameter.ID as PARAMETER_ID, 
                    TSectionParameter.Key as PARAMETER_KEY, 
                    TSectionParameter.Value as PARAMETER_VALUE, 
                    TSectionParameter.Value_mime as PARAMETER_VALUE_MIME, 
                    TSectionParameter.SectionId as SECTION_ID 
                    FROM TSectionParameter 
                    WHERE SECTION_ID = @sectionId";
        command.Parameters.AddWithValue("@sectionId", sectionId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var key = (DatabaseParameterType) reader.GetInt32(1);

            var text = reader.GetString(2);
            var mimeType = reader.GetString(3);

            var markupText = new MimeText(text, mimeType);

            yield return new(id, DatabaseParameterTarget.SectionParameter, key, markupText);
        }
    }

    /// <summary>
    /// Splits the left-right relations of one section into two lookups keyed by related section ID.
    /// Rows whose Section1Left flag is set go to the first lookup and the rest to the second. Each
    /// entry holds two flags built from the related section's Section2Left values.
    /// </summary>
    private void GetRelationSides(int sectionId, out IReadOnlyDictionary<int, SectionRelation>? relationsSide1, 
        out IReadOnlyDictionary<int, SectionRelation>? relationsSide2)
    {
        // On a normal return both outputs end up as non-null dictionaries; these defaults are
        // replaced at the end, after the reader closes.
        relationsSide1 = default;
        relationsSide2 = default;

        Dictionary<int, SectionRelation> relationsSide1Tmp = [];
        Dictionary<int, SectionRelation> relationsSide2Tmp = [];

        using (var command = _connection!.CreateCommand())
        {
            command.CommandText = @"SELECT Section1Left, Section2Id, Section2Left FROM TRelationLeftRight WHERE Section1Id = @sectionId";
            command.Parameters.AddWithValue("@sectionId", sectionId);

            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
                var side1Enabled = reader.GetBoolean(0);

                var relatedSectionId = reader.GetInt32(1);

                var side2Enabled = reader.GetBoolean(2);

                // The first section's side flag decides which lookup the row belongs to.
                var relationLookup = side1Enabled ? relationsSide1Tmp : relationsSide2Tmp;

                if (!relationLookup.TryGetValue(relatedSectionId, out var relation))
                {
                    // A first row for a related section sets exactly one flag: the first when
                    // Section2Left is true, the second otherwise.
                    relation = new(relatedSectionId, side2Enabled, !side2Enabled);
                    
                    relationLookup.Add(relatedSectionId, relation);
                    
                    continue;
                }

                // Repeat rows for the same related section OR their flag into the stored pair. For
                // example, a first row with Section2Left true stores (7, true, false). A later row
                // with Section2Left false gives true and true, so the entry is replaced by (7,
                // true, true). A third row changes nothing and is skipped.
                var enableSide1 = relation.Side1 || side2Enabled;
                var enabledSide2 = relation.Side2 || !side2Enabled;

                // Skips the replacement when the merged flags equal the stored ones.
                if (relation.Side1 == enableSide1 && relation.Side2 == enabledSide2)
                {
                    continue;
                }

                relationLookup[relatedSectionId] = new(relatedSectionId, enableSide1, enabledSide2);
            }

        }

        relationsSide1 = relationsSide1Tmp;
        relationsSide2 = relationsSide2Tmp;
    }

    /// <summary>
    /// Yields one Section per TSection row of the suite, building two SectionSide objects from
    /// paired left and right columns. For every row it runs the relation, block reference,
    /// simplified block reference, two restriction set and section parameter queries on the same
    /// connection. Each of these is materialised before the section is yielded.
    /// </summary>
    private IEnumerable<Section> GetAllSections(int suiteId, IReadOnlyDictionary<int, Filling> fillings)
    {
        using var command = _connection!.CreateCommand();

        // The getters below read by ordinal, so any change to this column list must shift every
        // index that follows. GR_I comes before GL_I here, and the reads follow that order.
        command.CommandText = @"SELECT ID, U_Value, Psi_Value, Favorite, SashLeft, SashRight,
                    Orientation, GlassZLeft, GlassZRight, FLZMin, FLZMax, BZMin, BZMax, FRZMin, FRZMax, 
                    NotToMirror, DoubleCasement, BottomProfile, Mirrored, Symmetrical, FillingLeftID, FillingRightID, 
                    RailLeft, RailRight, RestrictionSetLeftID, RestrictionSetRightID, 
                    FL_A, EL_A, ER_A, LL_A, BL_A, BR_A, LR_A, FR_A, FL_I, EL_I, ER_I, LL_I, BL_I, BR_I, LR_I, FR_I, 
                    ZeroOffsetLA, ZeroOffsetRA, ZeroOffsetLI, ZeroOffsetRI, GL_A, GR_A, GR_I, GL_I 
                    FROM TSection WHERE SystemId = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var uValue = reader.GetFloat(1);
            var psiValue = reader.GetFloat(2);

            var favoriteType = (FavoriteType) reader.GetInt32(3);

            var sashTypeLeft = (DatabaseSashType) reader.GetInt32(4);
            var sashTypeRight = (DatabaseSashType) reader.GetInt32(5);

            var alignment = (Alignment) reader.GetInt32(6);

            var glassHeightLeft = reader.GetFloat(7);
            var glassHeightRight = reader.GetFloat(8);

            var fixedLightHeightMinLeft = reader.GetFloat(9);
            var fixedLightHeightMaxLeft = reader.GetFloat(10);

            var bottomHeightMin = reader.GetFloat(11);
            var bottomHeightMax = reader.GetFloat(12);

            var fixedLightHeightMinRight = reader.GetFloat(13);
            var fixedLightHeightMaxRight = reader.GetFloat(14);

            var notToMirror = reader.GetBoolean(15);

            // Read as integers rather than booleans; bottomProfile is rewritten to a block ID
            // further down.
            var doubleCasement = reader.GetInt32(16);

            var bottomProfile = reader.GetInt32(17);

            var defaultIsMirrored = reader.GetBoolean(18);

            var symmetrical = reader.GetBoolean(19);

            var fillingIdLeft = reader.GetInt32(20);
            var fillingIdRight = reader.GetInt32(21);

            var railHeightLeft = reader.GetInt32(22);
            var railHeightRight = reader.GetInt32(23);

            var restrictionSetLeftId = reader.GetInt32(24);
            var restrictionSetRightId = reader.GetInt32(25);

            var fixedLightLeftA = reader.GetFloat(26);
            var extensionLeftA = reader.GetFloat(27);
            var extensionRightA = reader.GetFloat(28);
            var lineLeftA = reader.GetFloat(29);
            var bottomLeftA = reader.GetFloat(30);
            var bottomRightA = reader.GetFloat(31);
            var lineRightA = reader.GetFloat(32);
            var fixedLightRightA = reader.GetFloat(33);
            
            var fixedLightLeftI = reader.GetFloat(34);
            var extensionLeftI = reader.GetFloat(35);
            var extensionRightI = reader.GetFloat(36);
            var lineLeftI = reader.GetFloat(37);
            var bottomLeftI = reader.GetFloat(38);
            var bottomRightI = reader.GetFloat(39);
            var lineRightI = reader.GetFloat(40);
            var fixedLightRightI = reader.GetFloat(41);

            var zeroOffsetLeftA = reader.GetFloat(42);
            var zeroOffsetRightA = reader.GetFloat(43);
            var zeroOffsetLeftI = reader.GetFloat(44);
            var zeroOffsetRightI = reader.GetFloat(45);

            var glazingBeadLeftA = reader.GetFloat(46);
            var glazingBeadRightA = reader.GetFloat(47);

            // Index 48 is GR_I and index 49 is GL_I, matching the select order, so the right value
            // is read first.
            var glazingBeadRightI = reader.GetFloat(48);
            var glazingBeadLeftI = reader.GetFloat(49);

            // Relations where this section is Section1Id. The first lookup goes to the left side
            // below and the second to the right side.
            GetRelationSides(id, out var relationsLeft, out var relationsRight);

            var blockRefs = GetBlockRefs(id).ToList();
            // Simplified references are grouped by simplification level into read-only lists, one
            // per level present. A level with no rows has no key.
            var simplifiedBlockRefLookup = GetBlockRefsSimplified(id).GroupBy(item => item.SimplificationLevel).ToDictionary(group=>group.Key, 
                group=>group.Select(item => item.BlockRef).ToList().AsReadOnly() as IReadOnlyList<BlockRef>);

            // The main block is the first side-0 reference used as the main profile, or -1 when
            // there is none.
            var mainBlockId = blockRefs.FirstOrDefault(blockRef => blockRef is {Side: 0, ProfileUsageType: ProfileUsageType.MainProfile})?.BlockId ?? -1;

            // A zero bottomProfile column stays 0. Any other value is replaced by the block ID of
            // the first BottomConfiguration reference, or by -1 when there is no such reference.
            // The field therefore ends as 0, -1 or a block ID.
            if (bottomProfile != 0)
            {
                bottomProfile = blockRefs.FirstOrDefault(blockRef => blockRef.ProfileUsageType == ProfileUsageType.BottomConfiguration)?.BlockId ?? -1;
            }

            // Sash blocks are matched by side number, 1 for left and 2 for right, with -1 when
            // none is found.
            var leftSashBlockId = blockRefs.FirstOrDefault(blockRef => blockRef is {Side: 1, ProfileUsageType: ProfileUsageType.SashProfile})?.BlockId ?? -1;

            var restrictionSetsLeft = GetRestrictionSets(restrictionSetLeftId).ToList();

            // A filling ID absent from the suite's fillings leaves the side's filling at its
            // default value instead of throwing.
            fillings.TryGetValue(fillingIdLeft, out var fillingLeft);

            // The first geometry group takes the _A columns and the second takes the _I columns,
            // each in the order zero offset, bottom, extension, line, fixed light, glazing bead.
            var sectionSideLeft = new SectionSide(1, new(zeroOffsetLeftA, bottomLeftA, extensionLeftA, lineLeftA, fixedLightLeftA, glazingBeadLeftA),
                new(zeroOffsetLeftI, bottomLeftI, extensionLeftI, lineLeftI, fixedLightLeftI, glazingBeadLeftI), sashTypeLeft, leftSashBlockId, fillingLeft,
                glassHeightLeft, fixedLightHeightMinLeft, fixedLightHeightMaxLeft, railHeightLeft, relationsLeft, restrictionSetsLeft);

            var rightSashBlockId = blockRefs.FirstOrDefault(blockRef => blockRef is 
                {Side: 2, ProfileUsageType: ProfileUsageType.SashProfile})?.BlockId ?? -1;

            var restrictionSetsRight = GetRestrictionSets(restrictionSetRightId).ToList();

            fillings.TryGetValue(fillingIdRight, out var fillingRight);

            var sectionSideRight = new SectionSide(2, new(zeroOffsetRightA, bottomRightA, extensionRightA, lineRightA, fixedLightRightA, glazingBeadRightA),
                new(zeroOffsetRightI, bottomRightI, extensionRightI, lineRightI, fixedLightRightI, glazingBeadRightI), sashTypeRight, rightSashBlockId, fillingRight,
                glassHeightRight, fixedLightHeightMinRight, fixedLightHeightMaxRight, railHeightRight, relationsRight, restrictionSetsRight);

            // Section parameter types must be unique within each section, or ToDictionary throws
            // ArgumentException.
            var databaseParameterLookup = GetSectionParameters(id).ToDictionary(item => item.ParameterType, item => item);

            yield return new(id, suiteId, mainBlockId, bottomHeightMin, bottomHeightMax, sectionSideLeft, sectionSideRight, uValue, psiValue, 
                favoriteType, alignment, notToMirror, doubleCasement, bottomProfile, symmetrical, defaultIsMirrored, blockRefs, 
                simplifiedBlockRefLookup, databaseParameterLookup);
        }
    }

    /// <summary>
    /// Yields the placed block references of one section: block ID, scale, angle and insertion
    /// point, plus the side number and usage type that GetAllSections matches on.
    /// </summary>
    private IEnumerable<BlockRef> GetBlockRefs(int sectionId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, BlockId, Side, ItemType, ScaleX, ScaleY, Angle, X0, Y0 
                    FROM TBlockRef WHERE SectionId = @sectionId";
        command.Parameters.AddWithValue("@sectionId", sectionId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var blockId = reader.GetInt32(1);
            var side = reader.GetInt32(2);

            var profileUsageType = (ProfileUsageType) reader.GetInt32(3);

            var scaleX = reader.GetFloat(4);
            var scaleY = reader.GetFloat(5);

            var angle = reader.GetFloat(6);

            var x0 = reader.GetFloat(7);
            var y0 = reader.GetFloat(8);

            yield return new(id, blockId, scaleX, scaleY, angle, x0, y0, side, profileUsageType);
        }
    }

    /// <summary>
    /// Has the same columns as TBlockRef plus Level. Each row becomes a BlockRef paired with its
    /// simplification level, which the caller groups by.
    /// </summary>
    private IEnumerable<BlockRefSimplified> GetBlockRefsSimplified(int sectionId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, BlockId, Side, ItemType, ScaleX, ScaleY, Angle, X0, Y0, Level 
                    FROM TBlockRefSimplified WHERE SectionId = @sectionId";
        command.Parameters.AddWithValue("@sectionId", sectionId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var blockId = reader.GetInt32(1);
            var side = reader.GetInt32(2);

            var profileUsageType = (ProfileUsageType) reader.GetInt32(3);

            var scaleX = reader.GetFloat(4);
            var scaleY = reader.GetFloat(5);

            var angle = reader.GetFloat(6);

            var x0 = reader.GetFloat(7);
            var y0 = reader.GetFloat(8);

            var level = (LogiKalSimplificationLevel) reader.GetInt32(9);

            var blockRef = new BlockRef(id, blockId, scaleX, scaleY, angle, x0, y0, side, profileUsageType);
            
            yield return new(level, blockRef);
        }
    }

    /// <summary>
    /// Yields the suite's fillings. The construction string is parsed into pane and gap widths,
    /// which then feed the generated glass and filling texts together with the U value.
    /// </summary>
    private IEnumerable<Filling> GetFillings(int suiteId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT TFillings.ID, TFillings.Type, TFillings.Construction, 
                    TFillings.Psi_Value, TFillings.U_Value, TFillings.SharedID, TFillings.Name
                    FROM TFillings WHERE SystemID = @suiteId";
        command.Parameters.AddWithValue("@suiteId", suiteId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var fillingType = (FillingType) reader.GetInt32(1);

            var construction = reader.GetString(2);

            var psiValue = reader.GetFloat(3);
            var uValue = reader.GetFloat(4);

            var sharedId = reader.GetInt32(5);
            var name = reader.GetNullableString(6);
            
            FillingFactory.ParseWidths(construction, out var paneWidths, out var gapWidths);
            FillingFactory.CreateTexts(uValue, paneWidths, gapWidths, out var glassText, out var fillingText);

            yield return new(id, uValue, psiValue, default, sharedId, construction, fillingType, name, glassText, 
                fillingText, paneWidths, gapWidths);
        }
    }

    /// <summary>
    /// Yields every row of COLORS as an opaque color; Color.FromArgb with three components sets
    /// alpha to 255.
    /// </summary>
    private IEnumerable<DatabaseColor> GetDatabaseColors()
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, R, G, B FROM COLORS";

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var r = reader.GetByte(1);
            var g = reader.GetByte(2);
            var b = reader.GetByte(3);

            var color = Color.FromArgb(r, g, b);
            
            yield return new(id, color);
        }
    }

    /// <summary>
    /// Yields RAL colors first and then foil colors for the suite. Both resolve colors through the
    /// shared lookup, so an unknown color ID throws KeyNotFoundException.
    /// </summary>
    private IEnumerable<ModelColor> GetModelColorsBy(int suiteId, IReadOnlyDictionary<int, DatabaseColor> databaseColors)
    {
        foreach (var ralColor in GetRalColors(suiteId, databaseColors))
        {
            yield return ralColor;
        }

        foreach (var foilColor in GetFoilColors(suiteId, databaseColors))
        {
            yield return foilColor;
        }
    }

    /// <summary>
    /// Returns the full RAL table only when the suite has no foil relations; a suite with at least
    /// one foil relation gets no RAL colors. The count query and the RAL query reuse one command.
    /// </summary>
    private IEnumerable<RalColor> GetRalColors(int suiteId, IReadOnlyDictionary<int, DatabaseColor> databaseColors)
    {
        using (var command = _connection!.CreateCommand())
        {
            command.CommandText = @"SELECT COUNT(*) FROM TFoilRelations WHERE SystemId=@suiteId";
            command.Parameters.AddWithValue("@suiteId", suiteId);

            var result = command.ExecuteScalar();
            // The pattern matches only a long, the type in which the SQLite provider returns
            // COUNT(*). Any other result yields nothing, as a non-zero count does.
            if (result is long count && count == 0)
            {
                // Parameters are cleared before the command is reused for the RAL query, which
                // takes none.
                command.Parameters.Clear();
                command.CommandText = @"SELECT RAL.ID, RAL.COLOR FROM RAL";

                using var reader = command.ExecuteReader();

                while (reader.Read())
                {
                    var ralEntryId = reader.GetInt32(0);
                    var colorId = reader.GetInt32(1);

                    var databaseColor = databaseColors[colorId];

                    // Display names are built from the RAL row ID, so row 9010 is named "RAL
                    // 9010".
                    yield return new(ralEntryId, $"RAL {ralEntryId}", databaseColor);
                }
            }
        }
    }

    /// <summary>
    /// Yields the foils related to the suite together with their image bytes. The image comes from
    /// the base64 Image column when it has text. Otherwise it is read from the file named in
    /// Filename, relative to the database file's directory, and it is an empty array when both are
    /// empty.
    /// </summary>
    private IEnumerable<FoilColor> GetFoilColors(int suiteId, IReadOnlyDictionary<int, DatabaseColor> databaseColors)
    {
        // The directory is resolved once, before the query runs. A null directory throws
        // DirectoryNotFoundException.
        var databaseDirectory = Path.GetDirectoryName(_connection!.FileName) ?? throw new DirectoryNotFoundException($"Directory of '{_connection.FileName}' not found.");

        using (var command = _connection.CreateCommand())
        {
            command.CommandText = @"SELECT TFoils.ID, TFoils.BaseColorId, TFoils.LogiKalFoilKey, TFoils.DisplayName, TFoils.Image, TFoils.Filename 
                    FROM TFoils LEFT JOIN TFoilRelations ON TFoils.ID = TFoilRelations.FoilId 
                    WHERE TFoilRelations.SystemId = @suiteId";
            command.Parameters.AddWithValue("@suiteId", suiteId);

            using var reader = command.ExecuteReader();

            while (reader.Read())
            {
                var foilEntryId = reader.GetInt32(0);
                var colorId = reader.GetInt32(1);
                var logiKalFoilKey = reader.GetInt32(2);
                var displayName = reader.GetString(3);
                
                var base64Image = reader.GetNullableString(4);

                var databaseColor = databaseColors[colorId];

                byte[] imageBytes;
                if (string.IsNullOrEmpty(base64Image))
                {
                    var filename = reader.GetNullableString(5);

                    if (string.IsNullOrEmpty(filename))
                    {
                        imageBytes = Array.Empty<byte>();
                    }
                    else
                    {
                        // File.ReadAllBytes throws if the named file is missing, which ends the
                        // whole enumeration.
                        imageBytes = File.ReadAllBytes(Path.Combine(databaseDirectory, filename));    
                    }
                }
                else
                {
                    // Invalid base64 text makes Convert.FromBase64String throw FormatException.
                    using var memoryStream = new MemoryStream(Convert.FromBase64String(base64Image));

                    // ToArray copies the decoded bytes into a new array.
                    imageBytes = memoryStream.ToArray();
                }

                yield return new(foilEntryId, logiKalFoilKey, displayName, imageBytes, 72, databaseColor);
            }
        }
    }

    /// <summary>
    /// Yields the vertices of one polyline in database order, each with X, Y and a DW value.
    /// </summary>
    private IEnumerable<Vertex> GetVerticesByPolylineId(int polylineId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, X, Y, DW FROM TVertex WHERE PolylineId = @polylineId";
        command.Parameters.AddWithValue("@polylineId", polylineId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var x = reader.GetFloat(1);
            var y = reader.GetFloat(2);
            var dw = reader.GetFloat(3);

            yield return new(id, x, y, dw);
        }
    }

    /// <summary>
    /// Turns each polyline of a block into drawing elements according to its GlasPointSide. A value
    /// of -1 gives one glass separator and 0 gives the block elements built from its vertices. A
    /// value of 1 or 2 gives a glass point built from exactly one vertex. Separators and block
    /// elements are created with black.
    /// </summary>
    private IEnumerable<BlockElement> GetBlockElementsById(int blockId)
    {
        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT ID, GlasPointSide, GlasPointNr FROM TPolyline WHERE BlockId = @blockId";
        command.Parameters.AddWithValue("@blockId", blockId);

        using var reader = command.ExecuteReader();

        while (reader.Read())
        {
            var id = reader.GetInt32(0);

            var glassPointSide = reader.GetInt32(1);
            var glassPointNr = reader.GetInt32(2);

            switch (glassPointSide)
            {
                case -1:
                {
                    var vertices = GetVerticesByPolylineId(id).ToArray();

                    yield return PolygonElementFactory.CreateGlassSeparator(Color.Black, vertices);
                }
                break;

                case 0:
                {
                    var vertices = GetVerticesByPolylineId(id).ToArray();

                    foreach (var blockElement in PolygonElementFactory.CreateBlockElements(Color.Black, vertices))
                    {
                        yield return blockElement;
                    }
                }
                break;

                case 1 or 2:
                {
                    // Single throws InvalidOperationException unless the polyline has exactly one
                    // vertex.
                    var vertex = GetVerticesByPolylineId(id).Single();

                    yield return PolygonElementFactory.CreateGlassPoint(vertex, glassPointNr, glassPointSide);
                }
                break;

                default:
                    // Any other side value ends the enumeration with ArgumentOutOfRangeException.
                    throw new ArgumentOutOfRangeException("glasPointSide", glassPointSide, default);
            }
        }
    }

    /// <summary>
    /// Loads one block by a positive ID. Zero or negative IDs throw ArgumentOutOfRangeException,
    /// and an ID with no TBlock row throws a general Exception. Only the first matching row is
    /// read, and the element list is fully loaded before the block is returned.
    /// </summary>
    public Block GetBlockBy(int blockId)
    {
        if (blockId <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(blockId), blockId, default);
        }

        using var command = _connection!.CreateCommand();

        command.CommandText = @"SELECT Name, Name_mime, Description FROM TBlock WHERE ID = @blockId";
        command.Parameters.AddWithValue("@blockId", blockId);

        using var reader = command.ExecuteReader();

        if (!reader.Read())
        {
            throw new Exception($"Unable to get block for id '{blockId}'");
        }

        var text = reader.GetString(0);
        var mimeType = reader.GetString(1);

        var markupText = new MimeText(text, mimeType);

        var description = reader.GetString(2);
        
        // Runs while the TBlock reader is still open, issuing one vertex query per polyline.
        var blockElements = GetBlockElementsById(blockId).ToList();

        // Only the MimeText's Original value becomes the block name.
        return new(blockId, markupText.Original, description, blockElements);
    }

    /// <summary>
    /// Detaches the trace handler before disposing, so no further event reaches this object, then
    /// clears the field. A second call finds null and returns early.
    /// </summary>
    public void Dispose()
    {
        if (_connection == null!)
        {
            return;
        }
            
        _connection.Trace -= TraceDatabase;

        _connection.Dispose();
        _connection = null;
    }
}
