/*
 * Immutable grid payload holding the filling, sash type and color overrides of a grid cell. The
 * constructor refuses a null filling or null color overrides, the init accessors let
 * with-expressions swap single values, and Deconstruct hands the three values back in constructor
 * order.
 */
using Telmelia.BIM.ELLELIA.ConstructionModel.Coloring;
using Telmelia.BIM.ELLELIA.ConstructionModel.Core;
using Telmelia.BIM.ELLELIA.Database.Model;
using System;

namespace Telmelia.BIM.ELLELIA.ConstructionModel.Payloads
{
    /// <summary>
    /// As a record, its generated equality compares the three private fields, so two payloads with
    /// equal filling, sash type and color overrides are equal.
    /// </summary>
    public sealed record InsertionGridPayload : IGridPayload
    {
        private readonly SashType sashType;

        private readonly Filling filling;

        private readonly ColorOverrides colorOverrides;

        public InsertionGridPayload(
            Filling Filling,
            SashType SashType,
            ColorOverrides ColorOverrides)
        {
            this.sashType = SashType;
            this.filling = Filling ?? throw new ArgumentNullException("Filling");
            this.colorOverrides = ColorOverrides ?? throw new ArgumentNullException("ColorOverrides");
        }

        public SashType SashType
        {
            get => this.sashType;
            init => this.sashType = value;
        }

        public Filling Filling
        {
            get => this.filling;
            init => this.filling = value;
        }

        public ColorOverrides ColorOverrides
        {
            get => this.colorOverrides;
            init => this.colorOverrides = value;
        }

        /// <summary>
        /// Keeps the constructor's order, so var (filling, sashType, overrides) = payload lines up
        /// with the constructor arguments.
        /// </summary>
        public void Deconstruct(out Filling Filling, out SashType SashType, out ColorOverrides ColorOverrides)
        {
            Filling = this.Filling;
            SashType = this.SashType;
            ColorOverrides = this.ColorOverrides;
        }
    }
}
