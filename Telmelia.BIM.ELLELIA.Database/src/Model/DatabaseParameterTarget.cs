/*
 * Two targets for a database parameter: the suite, or a section.
 */
namespace Telmelia.BIM.ELLELIA.Database.Model
{
    public enum DatabaseParameterTarget
    {
        SuiteParameter,
        SectionParameter
    }
}
