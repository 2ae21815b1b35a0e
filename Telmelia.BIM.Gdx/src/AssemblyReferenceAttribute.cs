/*
 * Declares an empty marker attribute that may only be applied to assemblies.
 */
using System;

namespace Telmelia.BIM.Gdx {
  [AttributeUsage(AttributeTargets.Assembly)]
  public sealed class AssemblyReferenceAttribute : Attribute {
    public AssemblyReferenceAttribute() { }
  }
}
