/*
 * Handler signature for events that carry ObjectInterchangedArguments of TValueType.
 */
namespace Telmelia.BIM.Shared.MVVM
{
	public delegate void ObjectInterchangedDelegate<TValueType>(object sender, ObjectInterchangedArguments<TValueType> e);
}
