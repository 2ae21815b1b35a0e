/*
 * Wraps one editor session. Each constructor checks its inputs and picks a main-window model built
 * from construction XML, from a grid size or from a lift-and-slide type. OpenEditor asks that
 * model for a construction and pairs it with a fresh cross-section container. It wires both into a
 * file controller and a view model, then shows the main window modally. AlwaysOnTop must be set
 * before OpenEditor is called to affect the window.
 */
using Telmelia.BIM.Shared.Windows.MVVM;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using System;
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Telmelia.BIM.ELLELIA.WPF
{

    public sealed class ProgramInstance
    {
        /// <summary>
        /// Set by exactly one constructor; OpenEditor reads the construction, the startup
        /// information and the origin path from it.
        /// </summary>
        private readonly MainWindowModel _model;

        public ProgramInstance(StartupInformations startupInformation, XElement constructionXml)
        {
            if (startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }
            if (constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }
            // Passes an empty origin path because this XML comes with no file, unlike the overload
            // that requires one.
            _model = new MainWindowXmlModel(startupInformation, string.Empty, constructionXml);
        }

        public ProgramInstance(StartupInformations startupInformation, XElement constructionXml, string originFilePath)
        {
            if (startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }
            if (constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }
            if (originFilePath == null)
            {
                throw new ArgumentNullException(nameof(originFilePath));
            }
            // Keeps originFilePath so that the file controller created in OpenEditor receives it.
            _model = new MainWindowXmlModel(startupInformation, originFilePath, constructionXml);
        }

        public ProgramInstance(StartupInformations startupInformation, SystemContainer systemContainer, int rows, int columns, int elevationWidth, int elevationHeight)
        {
            if (startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }
            if (systemContainer == null)
            {
                throw new ArgumentNullException(nameof(systemContainer));
            }
            // Builds a rows-by-columns grid with the given elevation size; the factory passes 1
            // and 1 here.
            _model = new MainWindowSizeModel(startupInformation, string.Empty, systemContainer, rows, columns, elevationWidth, elevationHeight);
        }

        public ProgramInstance(StartupInformations startupInformation, LiftAndSlideType selectedType, SystemContainer systemContainer)
        {
            if (startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }
            if (systemContainer == null)
            {
                throw new ArgumentNullException(nameof(systemContainer));
            }
            _model = new MainWindowLiftAndSlideModel(startupInformation, string.Empty, selectedType, systemContainer);
        }

        /// <summary>
        /// Read only when OpenEditor creates the window, so changing it while the editor is open
        /// has no effect.
        /// </summary>
        public bool AlwaysOnTop { get; set; }

        /// <summary>
        /// Returns true only when the window's dialog result is true. A false or null result, or a
        /// model that cannot build a construction, gives false. crossSectionLines is a new empty
        /// container on every path, including the early return.
        /// </summary>
        public bool OpenEditor(out Construction construction, out CrossSectionLineContainer crossSectionLines)
        {
            crossSectionLines = new CrossSectionLineContainer();
            if (!_model.TryCreateConstruction(out construction))
            {
                return false;
            }
            var fileController = new ConstructionFileController(construction, crossSectionLines, _model.StartupInformations, _model.OriginFilePath);
            // The view model is disposed after ShowDialog returns, once the modal window has
            // closed.
            using (var mainWindowViewModel = new MainWindowViewModel(_model.StartupInformations, construction, crossSectionLines, fileController))
            {
                var mainWindowView = Shared.Windows.MVVM.ViewFactory.Create<MainWindowView>(mainWindowViewModel);
                mainWindowView.Topmost = AlwaysOnTop;
                mainWindowView.Focus();
                var dialogResult = mainWindowView.ShowDialog();
                // A window closed without an explicit result gives null, which counts as false.
                return dialogResult.GetValueOrDefault(false);
            }
        }
    }
}
