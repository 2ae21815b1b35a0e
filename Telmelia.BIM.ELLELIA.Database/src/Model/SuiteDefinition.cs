using System;
using System.Collections.Generic;
using System.IO;
using Telmelia.BIM.Shared.LogiKal;
using Convert = System.Convert;

namespace Telmelia.BIM.ELLELIA.Database.Model;
 #nullable enable

/// <summary>
/// The suite definition inside the database.
/// </summary>
public sealed class SuiteDefinition : IDatabaseItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SuiteDefinition"/> class.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="restrictionSetId">The restriction set id.</param>
    /// <param name="name">The name.</param>
    /// <param name="series">The series.</param>
    /// <param name="seriesAlias">The series alias.</param>
    /// <param name="picture">The picture.</param>
    /// <param name="isCurtainWall">Identifies whether this suite is a curtain wall.</param>
    /// <param name="license">The licence.</param>
    /// <param name="filterGroups">The filter groups.</param>
    /// <param name="filterParameters">The filter parameters.</param>
    /// <param name="material">The material.</param>
    /// <param name="permanentGuid">The permanent GUID.</param>
    /// <param name="randomGuid">The random GUID.</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public SuiteDefinition(
        int id,
        int restrictionSetId,
        string name,
        MimeText series,
        string seriesAlias,
        string picture,
        bool isCurtainWall,
        LicenseMode license,
        IReadOnlyList<int> filterGroups,
        IReadOnlyList<ParameterValue> filterParameters,
        LogiKalMaterialType material,
        Guid permanentGuid,
        Guid randomGuid)
    {
        Id = id;
        RestrictionSetId = restrictionSetId;
        // All string and list arguments must be non-null. An empty Picture is allowed and means no
        // picture.
        Name = name ?? throw new ArgumentNullException(nameof(name));
        Series = series ?? throw new ArgumentNullException(nameof(series));
        SeriesAlias = seriesAlias ?? throw new ArgumentNullException(nameof(seriesAlias));
        Picture = picture ?? throw new ArgumentNullException(nameof(picture));
        IsCurtainWall = isCurtainWall;
        License = license;
        // The filter lists are kept as given, so a caller that mutates the underlying collection
        // changes this definition.
        FilterGroups = filterGroups ?? throw new ArgumentNullException(nameof(filterGroups));
        FilterParameters = filterParameters ?? throw new ArgumentNullException(nameof(filterParameters));
        Material = material;
        PermanentGuid = permanentGuid;
        RandomGuid = randomGuid;
    }

    /// <summary>
    /// Gets the id.
    /// </summary>
    public int Id { get; }

    /// <summary>
    /// Gets the restriction set id.
    /// </summary>
    public int RestrictionSetId { get; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the series.
    /// </summary>
    public MimeText Series { get; }

    /// <summary>
    /// Gets the series alias.
    /// </summary>
    public string SeriesAlias { get; }

    /// <summary>
    /// Gets the picture.
    /// </summary>
    public string Picture { get; }

    /// <summary>
    /// Identifies whether this suite is a curtain wall.
    /// </summary>
    public bool IsCurtainWall { get; }

    /// <summary>
    /// Gets the licence.
    /// </summary>
    public LicenseMode License { get; }

    /// <summary>
    /// Gets the material.
    /// </summary>
    public LogiKalMaterialType Material { get; }

    /// <summary>
    /// Gets the permanent GUID.
    /// </summary>
    public Guid PermanentGuid { get; }

    /// <summary>
    /// Gets the random GUID.
    /// </summary>
    public Guid RandomGuid { get; }

    /// <summary>
    /// Gets the filter groups.
    /// </summary>
    public IReadOnlyList<int> FilterGroups { get; }

    /// <summary>
    /// Gets the filter parameters.
    /// </summary>
    public IReadOnlyList<ParameterValue> FilterParameters { get; }

    /// <summary>
    /// Creates a picture stream.
    /// </summary>
    /// <returns>The created picture stream or <c>null</c> when no picture is available.</returns>
    public MemoryStream? CreatePictureStream()
    {
        // With no picture, null is returned and no decoding is attempted.
        if (string.IsNullOrEmpty(Picture))
        {
            return null;
        }

        // Picture holds Base64 text. Malformed text makes Convert.FromBase64String throw a
        // FormatException here.
        var pictureData = Convert.FromBase64String(Picture);
        // A new stream is created on every call. The caller owns it and should dispose it.
        return new MemoryStream(pictureData);
    }
}
