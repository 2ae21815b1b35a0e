/*
 * Wraps one editor session. Each constructor chooses a MainWindowModel variant: built from
 * construction XML, from a system container with a row and column grid and an elevation size, or
 * from a lift-and-slide type. OpenEditor later asks that model to build the Construction and shows
 * the main window modally on it. Only the XML constructor that takes a path passes a real origin
 * file path; the others pass an empty string.
 */
using System;
using System.Xml.Linq;
using Telmelia.BIM.ELLELIA.ConstructionModel;
using Telmelia.BIM.ELLELIA.Database.Model;
using Telmelia.BIM.ELLELIA.ElevationModel.CrossSection;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Controller;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Models;
using Telmelia.BIM.ELLELIA.WPF.MVVM.ViewModels;
using Telmelia.BIM.ELLELIA.WPF.MVVM.Views;
using Telmelia.BIM.Shared.Windows.MVVM;

namespace Telmelia.BIM.ELLELIA.WPF
{
    public sealed class SimpleAsBim
    {
        /// <summary>
        /// Fixed at construction; it also supplies StartupInformations and OriginFilePath when the
        /// editor opens.
        /// </summary>
        private readonly MainWindowModel _model;

        public SimpleAsBim(StartupInformations startupInformation, XElement constructionXml)
        {
            if(startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }

            if(constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }

            _model = new MainWindowXmlModel(startupInformation, string.Empty, constructionXml);
        }

        public SimpleAsBim(StartupInformations startupInformation, XElement constructionXml, string originFilePath)
        {
            if(startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }

            if(constructionXml == null)
            {
                throw new ArgumentNullException(nameof(constructionXml));
            }

            if(originFilePath == null)
            {
                throw new ArgumentNullException(nameof(originFilePath));
            }

            _model = new MainWindowXmlModel(startupInformation, originFilePath, constructionXml);
        }

        public SimpleAsBim(StartupInformations startupInformation, SystemContainer systemContainer, int rows,
                               int columns, int elevationWidth, int elevationHeight)
        {
            if(startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }

            if(systemContainer == null)
            {
                throw new ArgumentNullException(nameof(systemContainer));
            }

            _model = new MainWindowSizeModel(startupInformation, string.Empty, systemContainer, rows, columns,
                                                 elevationWidth, elevationHeight);
        }

        public SimpleAsBim(StartupInformations startupInformation, LiftAndSlideType selectedType,
                               SystemContainer systemContainer)
        {
            if(startupInformation == null)
            {
                throw new ArgumentNullException(nameof(startupInformation));
            }

            if(systemContainer == null)
            {
                throw new ArgumentNullException(nameof(systemContainer));
            }

            _model = new MainWindowLiftAndSlideModel(startupInformation, string.Empty, selectedType, systemContainer);
        }

        /// <summary>
        /// Copied to the window's Topmost each time OpenEditor runs, so it must be set before that
        /// call.
        /// </summary>
        public bool AlwaysOnTop { get; set; }

        /// <summary>
        /// crossSectionLines is a new, empty container on return even when building the
        /// construction fails; on success the same container is shared by the file controller and
        /// the view model. Returns false on failure and otherwise the dialog's result, with null
        /// treated as false.
        /// </summary>
        public bool OpenEditor(out Construction construction, out CrossSectionLineContainer crossSectionLines)
        {
            crossSectionLines = new CrossSectionLineContainer();
            var success = _model.TryCreateConstruction(out construction);
            if(!success)
            {
                return false;
            }

            var constructionController = new ConstructionFileController(construction, crossSectionLines, _model.StartupInformations, _model.OriginFilePath);
            // The view model is disposed once the modal dialog returns.
            using(var viewModel = new MainWindowViewModel(_model.StartupInformations, construction, crossSectionLines, constructionController))
            {
                var window = ViewFactory.Create<MainWindowView>(viewModel);
                window.Topmost = AlwaysOnTop;
                window.Focus();
                return window.ShowDialog() ?? false;
            }
        }
    }
}
