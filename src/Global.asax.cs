/*
 * Runs once when the application starts. It loads settings from the web configuration, calls the
 * business-logic instance creator, registers Web API through WebApiConfig.Register, and sets the
 * font resolver and image implementation that the PDF libraries use.
 */
namespace IXVEVO.Selbelia.Web
{
    using System;
    using System.Web;
    using System.Web.Http;

    using IXVEVO.Selbelia.Web.Common;
    using IXVEVO.Selbelia.Web.ReportsMgmt;

    using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

    using PdfSharpCore.Fonts;
    using PdfSharpCore.Utils;

    using SixLabors.ImageSharp.PixelFormats;

    /// <summary>
    /// The application class the host starts.
    /// </summary>
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            DataConstants.InitializeFromWebAppConfig();
            BussinessLogicInstanceCreator.CreateSingletonInstance();
            GlobalConfiguration.Configure(WebApiConfig.Register);
            GlobalFontSettings.FontResolver = new DemoFontResolver();
            ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
        }
    }
}
