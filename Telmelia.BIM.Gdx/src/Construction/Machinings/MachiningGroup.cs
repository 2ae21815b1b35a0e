using System.Collections.Generic;
namespace Telmelia.BIM.Gdx.Construction.Machinings
{
    /// <summary>
    ///     A group of <see cref="Machining" />s.
    /// </summary>
    public sealed class MachiningGroup : NodePayload
    {
        /// <summary>
        /// Gets or sets the family name that started the macro.
        /// </summary>
        public string FromMacro { get; set; }
        /// <summary>
        /// Gets or sets the family name that started the sub macro.
        /// </summary>
        public string FromSubMacro { get; set; }

        /// <summary>
        /// Gets or sets the MirroredX property of the macro.
        /// </summary>
        public string MirroredX { get; set; }

        /// <summary>
        /// Gets or sets the name of the macro.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type of the macro.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        ///     Gets the machinings.
        /// </summary>
        public List<Machining> Machinings { get; } = new();
    }
}
