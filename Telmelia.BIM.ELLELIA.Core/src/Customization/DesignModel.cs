/*
 * Holds the list of named component colors, starting out empty.
 */
using System.Collections.Generic;

namespace Telmelia.BIM.ELLELIA.Core.Customization
{
    public sealed class DesignModel
    {
        public List<ComponentColor> ComponentColors { get; set; } = new List<ComponentColor>();
    }
}
