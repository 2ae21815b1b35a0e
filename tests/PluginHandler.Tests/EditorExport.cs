using System.IO;
using Telmelia.BIM.ELLELIA.ConstructionModel.ExternalData;
using Telmelia.BIM.ELLELIA.Exchange.SimpleAsBimFile;
using Telmelia.BIM.ELLELIA.Exchange.Tests;

namespace Telmelia.BIM.Revit.PluginHandler.Tests
{
    /// <summary>
    /// What the ELLELIA editor exports: a window of the shipped sample catalogue (the Exchange tests' construction)
    /// written by 018's <see cref="SimpleAsBimFileWriter"/>.
    /// </summary>
    internal sealed class EditorExport : ExchangeConstruction
    {
        /// <summary>A window of <paramref name="columns"/> fields, named <paramref name="name"/>.</summary>
        public string Write(string name, int columns)
        {
            var construction = CreateConstruction(1, columns, Height, Width);
            using (construction.TransactionHandler.CreateScoped("Name"))
            {
                construction.ElevationGridPayload = construction.ElevationGridPayload with
                {
                    ElevationInformation = new ElevationInformation(name, string.Empty, string.Empty),
                };
                construction.TransactionHandler.Commit();
            }

            var file = Path.Combine(Directory, name + ".ELLELIA");
            SimpleAsBimFileWriter.ExportToFile(file, construction, CrossSectionLines(), Customization, UserSettings);
            return file;
        }
    }
}
