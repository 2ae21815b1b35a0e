using System;
using System.Linq;
using Telmelia.BIM.ELLELIA.Database.Model;
using Xunit;

namespace Telmelia.BIM.ELLELIA.Database.Tests
{
    public sealed class SashTypeExtensionsTests
    {
        // The editor's insertion type gallery maps each of its names, so every name must have a stored category.
        [Fact]
        public void EverySashTypeMapsAndTheGalleryNamesWithoutCodeAreUnknown()
        {
            foreach (SashType sashType in Enum.GetValues(typeof(SashType)).Cast<SashType>())
                sashType.AsDataBaseType();

            Assert.All(new[] { SashType.Fixed, SashType.Tilt, SashType.Oneleaved, SashType.Leaf },
                sashType => Assert.Equal(DatabaseSashType.Unknown, sashType.AsDataBaseType()));
        }
    }
}
