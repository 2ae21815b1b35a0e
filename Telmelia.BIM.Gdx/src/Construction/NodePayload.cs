using System.Linq;
using Telmelia.BIM.Gdx.Graph.Core;
using Telmelia.BIM.Gdx.Spatial;

namespace Telmelia.BIM.Gdx.Construction
{
    /// <summary>
    /// Payload of the graph node.
    /// </summary>
    public abstract class NodePayload
    {
        /// <summary>
        /// Property containing matrix to translate from the parent (level above in the defined hierarchy) to current representation.
        /// </summary>
        public Matrix3D Matrix { get; set; } = Matrix3D.IdentityMatrix;

        /// <summary>
        /// Property containing matrix to translate from the world (absolute space) representation.
        /// </summary>
        public virtual Matrix3D WorldMatrix
        {
            get
            {
                if (Owner != null)
                {
                    // With an owner, this is the product of Matrix for each node on
                    // Owner.Controller.Path, multiplied in path order starting from identity.
                    // Without an owner, it is this payload's own Matrix alone.
                    return Owner.Controller.Path.Aggregate(Matrix3D.IdentityMatrix,
                        (current, node) => current.Multiply(node.Payload.Matrix));
                }

                return Matrix;
            }
        }
        /// <summary>
        /// Reference back to the owner.
        /// </summary>
        public Node Owner { get; set; }
    }
}
