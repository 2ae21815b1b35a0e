/*
 * Runs one construction change and reports Changed, Failed or Unchanged.
 */
namespace Telmelia.BIM.ELLELIA.ConstructionModel.Commands;

public interface IConstructionCommand
{
    ChangeInformationType Execute();
}
