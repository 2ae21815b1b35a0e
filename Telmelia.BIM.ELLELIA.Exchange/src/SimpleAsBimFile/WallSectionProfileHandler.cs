/*
 * Maps the outermost vertical and horizontal profiles of a construction to Left, Right, Bottom and
 * Top, and turns such a location-to-GUID map into XML. ExtractWallSectionProfiles produces the
 * dictionary that CreateWallSectionProfilesXml consumes, and that method writes one child element
 * per entry through CreateWallSectionProfileXml.
 */
using System.Numerics;
using System.Xml.Linq;
using Telmelia.BIM.Shared.Math;
using Telmelia.BIM.ELLELIA.ElevationModel.FenestrationElements;

namespace Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;

public static class WallSectionProfileHandler
{
    /// <summary>
    /// The child elements follow the enumeration order of the given dictionary. An empty dictionary
    /// yields an empty WallsectionProfiles element.
    /// </summary>
    public static XElement CreateWallSectionProfilesXml(IReadOnlyDictionary<WallSectionProfileLocation, Guid> wallSectionProfiles)
    {
        if (wallSectionProfiles == null)
            throw new ArgumentNullException(nameof(wallSectionProfiles));

        XElement wallSectionProfilesXml = new XElement("WallsectionProfiles");
        foreach (KeyValuePair<WallSectionProfileLocation, Guid> item in wallSectionProfiles)
            wallSectionProfilesXml.Add(CreateWallSectionProfileXml(item));
        
        return wallSectionProfilesXml;
    }

    public static XElement CreateWallSectionProfileXml(KeyValuePair<WallSectionProfileLocation, Guid> wallSectionProfile)
    {
        XElement wallSectionProfileXml = new XElement("WallsectionProfile");
        // The location is stored as the enum's integer value, not its name. The Guid "B" format
        // gives the 32 hex digits with hyphens, enclosed in braces.
        wallSectionProfileXml.Add(new XAttribute("Alignment", ((int)wallSectionProfile.Key).ToString()));
        wallSectionProfileXml.Add(new XAttribute("Guid", wallSectionProfile.Value.ToString("B")));

        return wallSectionProfileXml;
    }

    /// <summary>
    /// Adds each location at most once, so Add cannot throw for a duplicate key. A location is
    /// missing when no profile has that direction. When only one vertical profile exists, it
    /// becomes both Left and Right, and the same holds for Bottom and Top.
    /// </summary>
    public static IReadOnlyDictionary<WallSectionProfileLocation, Guid> ExtractWallSectionProfiles(IReadOnlyList<ProfileElement> profileElements)
    {
        if (profileElements == null)
            throw new ArgumentNullException(nameof(profileElements));

        Dictionary<WallSectionProfileLocation, Guid> wallSectionProfiles = new Dictionary<WallSectionProfileLocation, Guid>();

        // A profile counts as vertical only when its direction is within 1e-07 of +UnitY. A
        // profile pointing along -Y is not included.
        List<ProfileElement> verticalProfiles = profileElements
            .Where(profile => profile.Direction.AlmostEqual(Vector2.UnitY, 1e-07f))
            .ToList();

        // Left is the profile with the smallest endpoint X. For example, profiles spanning X 0 and
        // X 1000 give the one at 0. MinBy returns null on an empty list, so no entry is added in
        // that case.
        ProfileElement? left = verticalProfiles
            .MinBy(profile => Math.Min(profile.StartConnection.Location.Absolute.X, profile.EndConnection.Location.Absolute.X));
        if (left != null)
            wallSectionProfiles.Add(WallSectionProfileLocation.Left, left.UniqueIdentifier);

        ProfileElement? right = verticalProfiles
            .MaxBy(profile => Math.Max(profile.StartConnection.Location.Absolute.X, profile.EndConnection.Location.Absolute.X));
        if (right != null)
            wallSectionProfiles.Add(WallSectionProfileLocation.Right, right.UniqueIdentifier);

        // Horizontal profiles are those whose direction lies within 1e-07 of +UnitX. Bottom takes
        // the smallest endpoint Y and Top the largest.
        List<ProfileElement> horizontalProfiles = profileElements
            .Where(profile => profile.Direction.AlmostEqual(Vector2.UnitX, 1e-07f))
            .ToList();

        ProfileElement? bottom = horizontalProfiles
            .MinBy(profile => Math.Min(profile.StartConnection.Location.Absolute.Y, profile.EndConnection.Location.Absolute.Y));
        if (bottom != null)
            wallSectionProfiles.Add(WallSectionProfileLocation.Bottom, bottom.UniqueIdentifier);

        ProfileElement? top = horizontalProfiles
            .MaxBy(profile => Math.Max(profile.StartConnection.Location.Absolute.Y, profile.EndConnection.Location.Absolute.Y));
        if (top != null)
            wallSectionProfiles.Add(WallSectionProfileLocation.Top, top.UniqueIdentifier);

        return wallSectionProfiles;
    }
}
