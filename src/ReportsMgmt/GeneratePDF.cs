/*
 * Builds a device report as a PDF in memory, using MigraDocCore to lay out the document and
 * PdfSharpCore to render it. The constructor loads the localized strings and the group display
 * name, builds the image file paths and reads the user's time format preference. It also remaps
 * the summary report types onto detail layouts and keeps the original type for titles.
 * CallbackResolveObject runs on a worker thread and calls GetPDFReport, which builds the document
 * in three steps: styles, then the section with its headers and footer, then the device table. The
 * rendered stream is stored back on the wrapper passed to the constructor.
 */
using Common;
using IXVEVO.Selbelia.Web.ReportsMgmt;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Fonts;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using LocksmithBusinessLogic.UserMgmt;
using BusinessObjects;

namespace IXVEVO.Selbelia.Web.ReportsMgmt
{
	[ExcludeFromCodeCoverage]
	public class GeneratePDF
	{
		/// <summary>
		/// Taken from the wrapper; its ReportType is overwritten in the constructor with the detail
		/// layout type, so every layout decision below reads the remapped value rather than the
		/// requested one.
		/// </summary>
		DeviceSummaryReportsResult reportsResult;
		/// <summary>
		/// Wrapper that receives the finished stream in CallbackResolveObject.
		/// </summary>
		DeviceSummaryReportsResultWithMemoryStream ReportsResultWithMemory;
		/// <summary>
		/// Localized strings looked up by lowercase keys; a key missing from the dictionary makes
		/// the indexer throw KeyNotFoundException, which aborts the document build.
		/// </summary>
		Dictionary<string, string> dictResourceStrings;
		string groupName = string.Empty;
		/// <summary>
		/// Set to Landscape only for the SecurityDetails layout; for every other layout it keeps
		/// the enum's default value.
		/// </summary>
		Orientation reportOrientation;
		/// <summary>
		/// The type as requested, before remapping; used to build the report title key and the
		/// legend heading, so summary reports keep their own names.
		/// </summary>
		ReportType reportType;
		string locale = string.Empty;
		/// <summary>
		/// When true, the header shows no page numbers, and only the first file gets the device
		/// count heading.
		/// </summary>
		bool isMultipleFiles = false;
		/// <summary>
		/// Count printed in parentheses after the legend heading, as passed in by the caller.
		/// </summary>
		int totalDevices = 0;
		/// <summary>
		/// File system paths of the status and device icons, filled in by the constructor and
		/// handed to MigraDoc's AddImage.
		/// </summary>
		string imgURLStatusError = string.Empty;
		string imgURLStatusPassed = string.Empty;
		string imgURLStatusLowRisk = string.Empty;
		string imgURLStatusMediumRisk = string.Empty;
		string imgURLStatusHighRisk = string.Empty;
		string imgURLDeviceGood = string.Empty;
		string imgURLDeviceNoInfo = string.Empty;
		string imgURLDeviceError = string.Empty;
		string imgURLHPLogo = string.Empty;
        /// <summary>
        /// Used together with isMultipleFiles: among several files, only the one flagged first
        /// prints the count heading on its first page.
        /// </summary>
        private bool isFirstFile = true;
		/// <summary>
		/// Left at its default when the user has no time format preference; passed to
		/// Util.GetPreferredDateTime for every printed date.
		/// </summary>
		PreferenceValue timeFormat;



		/// <summary>
		/// All state used by the drawing methods is prepared here, so an instance is set up for one
		/// report and then rendered once.
		/// </summary>
		public GeneratePDF(DeviceSummaryReportsResultWithMemoryStream _reportsResultWithMemory, string _groupName, bool _isFirstFile, bool _isMultipleFiles, int _totalDevices, string _locale)
		{
			this.ReportsResultWithMemory = _reportsResultWithMemory;
			// The wrapper must carry a non-null ReportsResult; its ReportType is read and changed
			// further down.
			this.reportsResult = _reportsResultWithMemory.ReportsResult;
            this.isFirstFile = _isFirstFile;
			this.isMultipleFiles = _isMultipleFiles;
			this.totalDevices = _totalDevices;
			this.locale = _locale;

			// Strings are fetched for the given locale, so every label in the PDF follows that
			// locale rather than the thread culture.
			IXVEVO.Selbelia.Web.Localization.DisplayStringsController dsc = new Localization.DisplayStringsController();
			dictResourceStrings = dsc.Get(locale);

			// The two built-in group names are matched case-insensitively by upper-casing, e.g.
			// "Custom groups" prints the "allgroups" string; any other name is printed as given.
			if (_groupName.ToUpper() == "CUSTOM GROUPS")
			{
				groupName = dictResourceStrings["allgroups"];
			}
			else if (_groupName.ToUpper() == "ALL DEVICES GROUP")
			{
				groupName = dictResourceStrings["alldevices"];
			}
			else
			{
				groupName = _groupName;
			}

			// The paths are disk paths under the application's client folder joined with
			// backslashes, so MigraDoc loads the icons from disk; MapPath needs the ASP.NET
			// hosting environment.
			var filePath = HostingEnvironment.MapPath("~/client");
			imgURLStatusError = filePath + "\\assets\\images\\status-error.png";
			imgURLStatusPassed = filePath + "\\assets\\images\\status-passed.png";
			imgURLStatusLowRisk = filePath + "\\assets\\images\\failure-low-risk.png";
			imgURLStatusMediumRisk = filePath + "\\assets\\images\\failure-medium-risk.png";
			imgURLStatusHighRisk = filePath + "\\assets\\images\\failure-high-risk.png";
			imgURLDeviceError = filePath + "\\assets\\images\\device-error.png";
			imgURLDeviceNoInfo = filePath + "\\assets\\images\\device-noinfo.png";
			imgURLDeviceGood = filePath + "\\assets\\images\\device-good.png";
			imgURLHPLogo = filePath + "\\assets\\images\\logo-50px.png";

			// The original type is saved before the remap below, e.g. DevicesAssessedSummary keeps
			// that name for its title while the page uses the AssessmentDetails layout.
			reportType = reportsResult.ReportType;
			// The summary types are drawn in the layout of the matching detail type.
			reportsResult.ReportType = reportType == ReportType.DevicesNotAssessedSummary ? ReportType.SecurityDetails
				: reportType == ReportType.DevicesAssessedSummary ? ReportType.AssessmentDetails
				: reportType == ReportType.DevicesRecommendationsSummary ? ReportType.RecommendationsDetails
				: reportType == ReportType.DevicesRemediatedSummary ? ReportType.RemediationStatus : reportType;

			// Preferences are loaded for the user returned by Utility.GetUser, so the printed time
			// format follows the requesting user.
			User _user = new User();
			UserPreferencesVO _preferences = _user.GetPreferences(Utility.GetUser());
			if (_preferences.Preferences != null)
			{
				var prefferedTimeFormat = _preferences.Preferences
					.Where(p => p.PreferenceName == PreferenceName.TimeFormatPreference)
					.ToList();

				// If several time format preferences exist, the first one in the list wins.
				if (prefferedTimeFormat.Count > 0)
					timeFormat = prefferedTimeFormat[0].PreferenceValue;
			}

			// Checked after the remap, so DevicesNotAssessedSummary also gets landscape; that
			// layout needs the wider header and the seven-column table.
			if (reportsResult.ReportType == ReportType.SecurityDetails)
			{
				reportOrientation = Orientation.Landscape;
			}
		}

		/// <summary>
		/// Worker callback. The report is built unless the state is already canceled, with one
		/// retry: the first exception is logged and the loop runs again, and a second exception is
		/// logged and leaves memoryStream unchanged. ThreadsFinishedCheck is reached after a
		/// cancel, a success or two failures.
		/// </summary>
		public void CallbackResolveObject(object stateInfo)
        {
            LocksmithCore.ThreadStateInfo state = (LocksmithCore.ThreadStateInfo)stateInfo;
            if (!state.Canceled)
            {
                // Guards the single retry; after it is set, the next failure falls through to the
                // break instead of looping again.
                bool retried = false;
                while (true)
                {
                    try
                    {
                        ReportsResultWithMemory.memoryStream = GetPDFReport();
                    }
                    catch (Exception ex)
                    {
                        global::Common.LocksmithLog.WebLogger.Error("DeviceReportsController.ToDeviceReportDetails - " + ex.Message);
                        if (!retried)
                        {
                            retried = true;
                            continue;
                        }
                    }
                    // Reached after a successful build, or after the second failure once the catch
                    // has not continued.
                    break;
                }
            }
            state.ThreadsFinishedCheck();
        }

        #region Public Methods

        /// <summary>
        /// The document is rebuilt from scratch on each call, so a retry starts from fresh styles
        /// and tables.
        /// </summary>
        public MemoryStream GetPDFReport()
        {
            //Call this method to get a pre-populated report object
            Document document = CreateDocument();

            //The MigraDoc Renderer object(helper object) is created to create a pdf using MigraDoc.
            PdfDocumentRenderer renderer = new PdfDocumentRenderer(true);
            // The renderer is created with its Unicode flag set, which lets text such as the
            // Chinese font family's glyphs be embedded.
            renderer.Document = document;
            renderer.RenderDocument();

            MemoryStream stream = new MemoryStream();
            // The false argument leaves the stream open for the caller; its position is at the end
            // after writing, so a reader must rewind it first.
            renderer.PdfDocument.Save(stream, false);

            return stream;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Order matters: styles must exist before the headers and footer refer to them by name,
        /// and DefineContentSection creates the section that GenerateReportData later appends to
        /// through LastSection.
        /// </summary>
        private Document CreateDocument()
        {
            // Create a new MigraDoc document.
            Document document = new Document();

            // Exceptions raised while building the content are passed on, so the retry in
            // CallbackResolveObject sees them as it sees those of rendering or saving.
            try
            {
                //Get the preferred language strings to display the report header
                var reportHeader = dictResourceStrings[DataConstants.SELBELIAReportHeaderResourceKey.ToLower()];
                // Set information for Acrobat/Reader. You can look at the properties in PDF reader.
                document.Info.Title = reportHeader;
                // An empty subject is stored in the PDF metadata; the title and author come from
                // localized strings.
                document.Info.Subject = "";
                document.Info.Author = dictResourceStrings["stringhpjetadvantagesecuritymanager"];

                DefineStyles(document); //Define all the styles for the doc

                DefineContentSection(document); //Define all the content section

                GenerateReportData(document); //Generate the report data
            }
            catch (Exception)
            {
                throw;
            }
            return document;
        }

        /// <summary>
        /// Locale is compared in lower case, so "zh-CHS" and "zh-chs" both pick the Chinese family;
        /// every other locale gets the default family.
        /// </summary>
        private string GetCurrentLocaleFontName()
        {
            string fontFamily = "HPSimplified";

            switch (locale.ToLowerInvariant())
            {
                case "zh-chs":
                    fontFamily = "HPSimplifiedChinese";
                    break;
            }

            return fontFamily;
        }

        void DefineStyles(Document document)
        {
            // Get style-sheet attributes
            string fontFamily = GetCurrentLocaleFontName();

            // The font resolver is a process-wide setting shared by every report thread; it is
            // installed only when none is set, and an existing resolver is kept.
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new DemoFontResolver();
            }

            // Get the predefined style Normal.
            MigraDocCore.DocumentObjectModel.Style style = document.Styles["Normal"];
            // Because all styles are derived from Normal, the next line changes the 
            // font of the whole document. Or, more exactly, it changes the font of
            // all styles and paragraphs that do not redefine the font.
            style.Font.Name = fontFamily;
            // Base size of 10 pt, which NormalBold repeats and the other styles change.
            style.Font.Size = 10;

            // Each custom style derives from Normal, but the font name is still set on each one
            // below.
            document.AddStyle("NormalBold", "Normal");
            document.AddStyle("NormalHeader", "Normal");
            document.AddStyle("HeaderBold", "Normal");
            document.AddStyle("PageNumbers", "Normal");
            document.AddStyle("Footer", "Normal");

            style = document.Styles["NormalBold"];
            style.Font.Name = fontFamily;
            style.Font.Size = 10;
            style.Font.Bold = true;

            style = document.Styles["NormalHeader"];
            style.Font.Name = fontFamily;
            style.Font.Size = 12;

            style = document.Styles["HeaderBold"];
            style.Font.Name = fontFamily;
            style.Font.Size = 12;
            style.Font.Bold = true;

            style = document.Styles["PageNumbers"];
            style.Font.Name = fontFamily;
            style.Font.Color = Colors.Gray;
            style.Font.Size = 8;

            // Gray 5 pt text used only for the footer paragraph.
            style = document.Styles["Footer"];
            style.Font.Name = fontFamily;
            style.Font.Color = Colors.Gray;
            style.Font.Size = 5;
        }

        /// <summary>
        /// Creates the single section the report uses; all margins and header settings apply to
        /// every page of it.
        /// </summary>
        Section DefinePageSetup(Document document)
        {
            // Add a section to the document
            Section section = document.AddSection();

            // Set various formatting Properties
            section.PageSetup = document.DefaultPageSetup.Clone();
            // The page is A4; orientation is applied further down from reportOrientation.
            section.PageSetup.PageFormat = PageFormat.A4;
            // To check here if Group Name occupies more than 2 lines.
            // If a group name occupies 2 lines it should provide more top margin.
            int count = EnumerateByLength(groupName, 80).Count();
            // The top margin grows with the number of 80-character group name lines printed in the
            // header. Example: a 170-character name gives 3 segments, so 3.6 + 2 × 0.45 = 4.5 cm;
            // an empty name gives 0 segments and keeps 3.6 cm.
            section.PageSetup.TopMargin = count <= 1 ? Unit.FromCentimeter(3.6) : Unit.FromCentimeter(3.6 + (count - 1) * 0.45);

            // Margins are given as MigraDoc unit strings, which it parses into centimetres.
            section.PageSetup.LeftMargin = "1.2cm";
            section.PageSetup.RightMargin = "1cm";
            section.PageSetup.BottomMargin = "1.2cm";

            section.PageSetup.FooterDistance = "0.5cm";
            section.PageSetup.HeaderDistance = "0.5cm";

            // Applies Landscape for SecurityDetails; the header and table widths elsewhere are
            // sized to match.
            section.PageSetup.Orientation = reportOrientation;

            section.PageSetup.OddAndEvenPagesHeaderFooter = false;
            // With a separate first page, Headers.FirstPage is used on page one and
            // Headers.Primary on the rest; the first page header is the one that prints the count
            // heading.
            section.PageSetup.DifferentFirstPageHeaderFooter = true;

            // Just to ensure header on each page will surely have the Pagenumber
            // in case the header doesn't render on the first page -- start
            section.PageSetup.StartingNumber = 1;
            // Just to ensure header on each page will surely have the Pagenumber
            // in case the header doesn't render on the first page -- end

            return section;

        }

        /// <summary>
        /// The fields are resolved at render time into text like "Page 3 of 7" using the localized
        /// words; the leading tab comes before the right-aligned text.
        /// </summary>
        Paragraph DefinePageNumbersInHeader()
        {
            Paragraph pagenumbers = new Paragraph();

            if (!isMultipleFiles)
            {
                pagenumbers.AddTab();
                pagenumbers.AddText(dictResourceStrings["stringpage"] + " ");

                pagenumbers.AddPageField();
                pagenumbers.AddText(dictResourceStrings["stringof"] + " ");
                pagenumbers.AddNumPagesField();
                pagenumbers.Style = "PageNumbers";
                pagenumbers.Format.Alignment = ParagraphAlignment.Right;
            }
            else
            {
                // With several files only a space is written, so the row keeps its height without
                // showing page numbers.
                pagenumbers.AddText(" ");
                pagenumbers.Style = "PageNumbers";
            }

            return pagenumbers;
        }

        /// <summary>
        /// Both header variants are built from the same method and differ only in the legend
        /// heading.
        /// </summary>
        void DefineContentSection(Document document)
        {
            Section section = DefinePageSetup(document);

            // Each header gets its own table instance because the method creates a new one on
            // every call.
            section.Headers.FirstPage.Add(DefineHeaderTablePageWise(true)); //Header
            section.Headers.Primary.Add(DefineHeaderTablePageWise(false)); //Header

            DefineFooter(section); //Footer
        }

        /// <summary>
        /// Four rows: page numbers across both columns, the logo beside the title block, a blank
        /// spacer, then the legend across both columns. Second column width is 26.5 cm in landscape
        /// and 18.2 cm otherwise.
        /// </summary>
        Table DefineHeaderTablePageWise(bool isFirstPage)
        {
            //create a table to hold the header
            Table table = new Table();

            Column column = table.AddColumn(Unit.FromCentimeter(0.8));
            column.Format.Alignment = ParagraphAlignment.Left;

            double colWidth = reportsResult.ReportType == ReportType.SecurityDetails ? 26.5 : 18.2;
            column = table.AddColumn(Unit.FromCentimeter(colWidth));
            column.Format.Alignment = ParagraphAlignment.Left;

            Row row = table.AddRow();
            Cell cell = row.Cells[0];
            // Merging one cell to the right makes the content span both columns.
            cell.MergeRight = 1;
            cell.Elements.Add(DefinePageNumbersInHeader());

            row = table.AddRow();  //row 2
            cell = row.Cells[0];
            // The logo is drawn at 0.75 cm square in the narrow 0.8 cm first column.
            Image img = cell.AddImage(imgURLHPLogo);
            img.Width = "0.75cm";
            img.Height = "0.75cm";
            cell = row.Cells[1];
            cell.Elements.Add(GetHeaderContentTable());

            row = table.AddRow();
            cell = row.Cells[0];
            cell.MergeRight = 1;
            cell.AddParagraph(" ");

            row = table.AddRow();
            cell = row.Cells[0];
            cell.MergeRight = 1;
            cell.Elements.Add(GetLegendContentTable(isFirstPage));

            return table;
        }

        /// <summary>
        /// The same text is used for the footer of the first page and of later pages.
        /// </summary>
        void DefineFooter(Section section)
        {
            Paragraph footer = new Paragraph();
            footer.Style = "Footer";
            footer.AddText(dictResourceStrings["stringreportfooter"]);
            footer.AddLineBreak();
            footer.AddText("© Copyright 2018 Northwind Labs. ");

            // Clone gives the first-page footer its own paragraph object, separate from the one
            // added to Primary.
            section.Footers.FirstPage.Add(footer.Clone());
            section.Footers.Primary.Add(footer);
        }

        //Table for the consolidated header
        Table GetHeaderContentTable()
        {
            // Two columns: labels and values on the left (8.2 cm) and a 5 cm column that only the
            // title row fills.
            Table table = new Table();

            Column column = table.AddColumn(Unit.FromCentimeter(8.2));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(5));
            column.Format.Alignment = ParagraphAlignment.Left;

            Row row = table.AddRow();
            Cell cell = row.Cells[0];
            cell.Style = "HeaderBold";
            string reportHeader = dictResourceStrings[DataConstants.SELBELIAReportHeaderResourceKey.ToLower()];
            cell.AddParagraph(reportHeader + ":");
            cell = row.Cells[1];
            cell.Style = "HeaderBold";
            // The key comes from the original type, e.g. DevicesAssessedSummary reads
            // "stringreportdevicesassessedsummarydisplaytext", not the detail layout's title.
            cell.AddParagraph(dictResourceStrings[("stringReport" + reportType.ToString() + "DisplayText").ToLower()]);

            row = table.AddRow();
            cell = row.Cells[0];
            cell.Style = "Normal";

            // Generation time is the server's local clock, formatted with the user's time format
            // preference.
            cell.AddParagraph(Util.GetPreferredDateTime(DateTime.Now, timeFormat));
            cell = row.Cells[1];
            // A non-breaking space gives the empty cell a paragraph with visible content.
            cell.AddParagraph("\u00A0");

            row = table.AddRow();
            cell = row.Cells[0];
            cell.Style = "Normal";
            cell.AddParagraph(dictResourceStrings["stringgroup"] + ":");
            cell = row.Cells[1];
            cell.AddParagraph("\u00A0");

            row = table.AddRow();
            cell = row.Cells[0];
            cell.Style = "NormalBold";
            // Get all the groupnames, each being max of 80 chars
            foreach (var segment in EnumerateByLength(groupName, 80))
            {
                //Each Para being apart of groupname
                cell.AddParagraph(segment);
            }
            cell = row.Cells[1];
            cell.AddParagraph("\u00A0");

            // Zero left padding lines the text up with the cell edge beside the logo.
            table.LeftPadding = 0;

            return table;
        }

        //Divide the group name by 80 chars
        static IEnumerable<string> EnumerateByLength(string text, int length)
        {
            int index = 0;
            while (index < text.Length)
            {
                // The last chunk is shortened to what remains, so Substring stays within range.
                int size = Math.Min(length, text.Length - index);
                yield return text.Substring(index, size);
                index += length;
            }
        }

        /// <summary>
        /// Nine columns: the heading, then four icon-and-label pairs. The heading and last columns
        /// are wider in the SecurityDetails layout (16 and 2.7 cm, against 8.5 and 2 cm).
        /// </summary>
        Table GetLegendContentTable(bool isFirstPage)
        {
            double width = reportsResult.ReportType == ReportType.SecurityDetails ? 16 : 8.5;

            Table table = new Table();

            Column column = table.AddColumn(Unit.FromCentimeter(width));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(0.5));
            column.Format.Alignment = ParagraphAlignment.Left;

            table.AddColumn(Unit.FromCentimeter(2));
            column.Format.Alignment = ParagraphAlignment.Left;
            column = table.AddColumn(Unit.FromCentimeter(0.5));
            column.Format.Alignment = ParagraphAlignment.Left;
            column = table.AddColumn(Unit.FromCentimeter(2));
            column.Format.Alignment = ParagraphAlignment.Left;
            column = table.AddColumn(Unit.FromCentimeter(0.5));
            column.Format.Alignment = ParagraphAlignment.Left;
            column = table.AddColumn(Unit.FromCentimeter(2.5));
            column.Format.Alignment = ParagraphAlignment.Left;
            column = table.AddColumn(Unit.FromCentimeter(0.5));
            column.Format.Alignment = ParagraphAlignment.Left;

            column = table.AddColumn(Unit.FromCentimeter(reportsResult.ReportType == ReportType.SecurityDetails ? 2.7 : 2));
            column.Format.Alignment = ParagraphAlignment.Left;

            Row row = table.AddRow();
            Cell cell = row.Cells[0];
            cell.Style = "NormalBold";
            // The heading, e.g. "Devices (25)", appears only on the first page header of a single
            // file or of the first of several files; later pages get an empty paragraph.
            if (isFirstPage)
            {
                if (!isMultipleFiles || isFirstFile)
                {
                    // Detail layouts print the report type title before the count; the
                    // recommendations and remediation layouts print the generic devices label.
                    if (reportsResult.ReportType == ReportType.AssessmentDetails || reportsResult.ReportType == ReportType.SecurityDetails)
                        cell.AddParagraph(dictResourceStrings[("stringReport" + reportType.ToString() + "DisplayText").ToLower()] + " (" + totalDevices + ")");
                    else
                        cell.AddParagraph(dictResourceStrings["stringDevices".ToLower()] + " (" + totalDevices + ")");
                }
            }
            else
            {
                cell.AddParagraph("");
            }

            // The passed icon is shown only where passing devices are listed, in the assessment
            // and remediation layouts.
            if (reportsResult.ReportType == ReportType.AssessmentDetails || reportsResult.ReportType == ReportType.RemediationStatus)
            {
                cell = row.Cells[1];

                Image img = cell.AddImage(imgURLStatusPassed);
                img.Width = "0.4cm";
                img.Height = "0.4cm";

                cell = row.Cells[2];
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["passseveritydisplaytext"]);
            }
            else
            {
                cell = row.Cells[1];
                SetEmptyCell(cell);
                cell = row.Cells[2];
                SetEmptyCell(cell);
            }

            // Non-security layouts show the three failure severities; the security layout leaves
            // those cells empty and shows only the error icon with the not-assessed label in the
            // last pair.
            if (reportsResult.ReportType != ReportType.SecurityDetails)
            {
                cell = row.Cells[3];
                Image img = cell.AddImage(imgURLStatusHighRisk);
                img.Width = "0.4cm";
                img.Height = "0.4cm";

                cell = row.Cells[4];
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["highseveritydisplaytext"]);

                cell = row.Cells[5];
                img = cell.AddImage(imgURLStatusMediumRisk);
                img.Width = "0.4cm";
                img.Height = "0.4cm";

                cell = row.Cells[6];
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["mediumseveritydisplaytext"]);

                cell = row.Cells[7];
                img = cell.AddImage(imgURLStatusLowRisk);
                img.Width = "0.4cm";
                img.Height = "0.4cm";

                cell = row.Cells[8];
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["lowseveritydisplaytext"]);
            }
            else
            {
                cell = row.Cells[3];
                SetEmptyCell(cell);
                cell = row.Cells[4];
                SetEmptyCell(cell);
                cell = row.Cells[5];
                SetEmptyCell(cell);
                cell = row.Cells[6];
                SetEmptyCell(cell);

                cell = row.Cells[7];
                Image img = cell.AddImage(imgURLStatusError);
                img.Width = "0.4cm";
                img.Height = "0.4cm";

                cell = row.Cells[8];
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["notassessedseveritydisplaytext"]);
            }

            return table;
        }

        /// <summary>
        /// Gives an unused legend cell the Normal style and an empty paragraph.
        /// </summary>
        void SetEmptyCell(MigraDocCore.DocumentObjectModel.Tables.Cell cell)
        {
            cell.Style = "Normal";
            cell.AddParagraph("");
        }

        /// <summary>
        /// Adds one row per device to the table from GenerateReportsTable; the cells filled per row
        /// match that table's columns, four or seven depending on the layout.
        /// </summary>
        private void GenerateReportData(Document document)
        {
            Table contentTable = this.GenerateReportsTable();

            if (reportsResult.Devices != null && reportsResult.Devices.Count > 0)
            {
                //Generate the row and populate the data
                foreach (Device device in reportsResult.Devices)
                {
                    //row
                    Row row = contentTable.AddRow();
                    Cell cell = row.Cells[0];
                    cell.Format.Alignment = ParagraphAlignment.Center;
                    cell.VerticalAlignment = VerticalAlignment.Center;
                    // Maps the status to one of the icon paths; statuses without a mapping return
                    // an empty string.
                    string statusImage = assessmentStatusColCellRender(device.AssessmentStatus);

                    Image img = cell.AddParagraph().AddImage(statusImage);
                    img.Width = "0.4cm";
                    img.Height = "0.4cm";

                    cell = row.Cells[1];

                    Paragraph para = new Paragraph();

                    // A host name is shown with the IP address in parentheses on the next line;
                    // without one, only the IP address is shown.
                    if (!string.IsNullOrEmpty(device.HostName))
                    {
                        para.AddText(device.HostName);
                        para.AddLineBreak();
                        para.AddText("(" + device.IPAddress + ")");
                    }
                    else
                    {
                        para.AddText(device.IPAddress);
                    }
                    cell.Add(para);

                    cell = row.Cells[2];
                    cell.AddParagraph(device.Model);

                    if (reportsResult.ReportType != ReportType.SecurityDetails)
                    {
                        // The fourth column depends on the layout: a blank for assessment, the
                        // recommendation count, or the last change date in the user's time format
                        // for remediation.
                        string rowData = string.Empty;
                        //Decide what to display in the fourth column of the report
                        switch (reportsResult.ReportType)
                        {
                            case ReportType.AssessmentDetails:
                                rowData = "\u00A0";
                                break;
                            case ReportType.RecommendationsDetails:
                                rowData = device.NumberRecommendations.ToString();
                                break;
                            case ReportType.RemediationStatus:
                                rowData = global::Common.Util.GetPreferredDateTime(device.LastChangedDate, timeFormat);
                                break;
                        }

                        cell = row.Cells[3];
                        cell.Format.Alignment = ParagraphAlignment.Center;
                        cell.AddParagraph(rowData);
                    }
                    else
                    {
                        cell = row.Cells[3];
                        // The not-assessed reason is a nested table holding an icon and text.
                        cell.Elements.Add(deviceStatusColCellRender(device.DeviceStatusExtended));

                        cell = row.Cells[4];
                        cell.AddParagraph(GetConnectivityStatus(device.ConnectivityStatus));

                        cell = row.Cells[5];
                        cell.AddParagraph(GetCredentialsColCellRender(device.HasCredentials, device.CredentialStatus));

                        cell = row.Cells[6];
                        // The key is built from the enum name, e.g. a status named Supported reads
                        // "supportedsupportedstatusdisplaytext".
                        cell.AddParagraph(dictResourceStrings[(device.DeviceSupportedStatus.ToString() + "SupportedStatusDisplayText").ToLower()]);
                    }
                }
            }
            else
            {
                // With no devices, one row spans every column: MergeRight of 6 covers seven
                // columns in the security layout, and 3 covers four otherwise.
                int mergeCount = (reportsResult.ReportType == ReportType.SecurityDetails) ? 7 : 4;

                Row row = contentTable.AddRow();
                Cell cell = row.Cells[0];
                cell.MergeRight = mergeCount - 1;
                cell.Format.Alignment = ParagraphAlignment.Left;
                cell.Style = "Normal";
                cell.AddParagraph(dictResourceStrings["stringnorowstoshow"]);
            }

            // LastSection is the section created by DefinePageSetup, so the table follows the
            // headers and footer set up there.
            document.LastSection.Add(contentTable);
        }

        Table GenerateReportsTable()
        {
            Table table = new Table();
            // Only this table draws borders; the header and legend tables are built without them.
            table.Borders.Width = 0.75;

            // Before you can add tables, you must define the columns used in the table. 

            // Create and add columns
            Column column = table.AddColumn(Unit.FromCentimeter(4.0));
            column.Format.Alignment = ParagraphAlignment.Center;

            // Widths total 19 cm in the four-column layouts and 27.2 cm in the seven-column
            // SecurityDetails layout.
            table.AddColumn(Unit.FromCentimeter(5.5));
            table.AddColumn(Unit.FromCentimeter(5.5));
            if (reportsResult.ReportType != ReportType.SecurityDetails)
            {
                table.AddColumn(Unit.FromCentimeter(4.0));
            }
            else
            {
                table.AddColumn(Unit.FromCentimeter(5.0));
                table.AddColumn(Unit.FromCentimeter(2.5));
                table.AddColumn(Unit.FromCentimeter(2.5));
                table.AddColumn(Unit.FromCentimeter(2.2));
            }


            // Create the header of the table
            Row row = table.AddRow();
            // HeadingFormat makes MigraDoc repeat this shaded row at the top of each page the
            // table spills onto.
            row.HeadingFormat = true;
            row.Shading.Color = Colors.LightGray;

            Cell cell = row.Cells[0];
            cell.Format.Alignment = ParagraphAlignment.Center;
            cell.AddParagraph(dictResourceStrings["assessmentstatusheadertext"]);
            cell.Style = "NormalBold";

            cell = row.Cells[1];
            cell.Format.Alignment = ParagraphAlignment.Center;
            cell.Style = "NormalBold";
            cell.AddParagraph(dictResourceStrings["deviceheadertext"]);

            cell = row.Cells[2];
            cell.Format.Alignment = ParagraphAlignment.Center;
            cell.Style = "NormalBold";
            cell.AddParagraph(dictResourceStrings["devicemodelheadertext"]);

            if (reportsResult.ReportType != ReportType.SecurityDetails)
            {
                cell = row.Cells[3];
                cell.Format.Alignment = ParagraphAlignment.Center;
                cell.Style = "NormalBold";
                string key = string.Empty;
                // Header key of the fourth column for each non-security layout, matching the
                // values chosen in GenerateReportData.
                switch (reportsResult.ReportType)
                {
                    case ReportType.AssessmentDetails:
                        key = "detailsheadertext";
                        break;
                    case ReportType.RecommendationsDetails:
                        key = "recommendationsheadertext";
                        break;
                    case ReportType.RemediationStatus:
                        key = "lastremediatedheadertext";
                        break;

                }
                cell.AddParagraph(dictResourceStrings[key]);
            }
            else
            {

                cell = row.Cells[3];
                cell.Format.Alignment = ParagraphAlignment.Center;
                cell.Style = "NormalBold";
                cell.AddParagraph(dictResourceStrings["notassessedreasonheadertext"]);

                cell = row.Cells[4];
                cell.Format.Alignment = ParagraphAlignment.Center;
                cell.Style = "NormalBold";
                cell.AddParagraph(dictResourceStrings["connectivityheadertext"]);

                cell = row.Cells[5];
                cell.Format.Alignment = ParagraphAlignment.Center;
                cell.Style = "NormalBold";
                cell.AddParagraph(dictResourceStrings["credentialsheadertext"]);

                cell = row.Cells[6];
                cell.Format.Alignment = ParagraphAlignment.Center;
                cell.Style = "NormalBold";
                cell.AddParagraph(dictResourceStrings["supportedheadertext"]);
            }
            return table;

        }

        /// <summary>
        /// Maps an assessment status to the icon path set in the constructor; any status without a
        /// case gets an empty string.
        /// </summary>
        string assessmentStatusColCellRender(UIAssessmentStatus assessmentStatus)
        {

            switch (assessmentStatus)
            {
                case UIAssessmentStatus.Error:
                    return imgURLStatusError;
                case UIAssessmentStatus.Passed:
                    return imgURLStatusPassed;
                case UIAssessmentStatus.HighRiskFail:
                    return imgURLStatusHighRisk;
                case UIAssessmentStatus.MediumRiskFail:
                    return imgURLStatusMediumRisk;
                case UIAssessmentStatus.LowRiskFail:
                    return imgURLStatusLowRisk;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds a borderless two-column table: a 0.4 cm icon and the status text. Online shows
        /// the good icon, OnlineNoInfo the no-info icon, and any other status the error icon.
        /// </summary>
        private Table deviceStatusColCellRender(UIDeviceStatusExtended uiDeviceStatusExtended)
        {

            Table table = new Table();

            table.Borders.Visible = false;

            table.AddColumn(Unit.FromCentimeter(0.5));
            table.AddColumn(Unit.FromCentimeter(3.5));

            // The key comes from the lower-cased enum name, e.g. Online reads
            // "onlineconnectivitydisplaytext".
            string statusText = dictResourceStrings[uiDeviceStatusExtended.ToString().ToLower() + "connectivitydisplaytext"];

            Row row = table.AddRow();
            Cell cell = row.Cells[0];
            cell.Format.Alignment = ParagraphAlignment.Center;
            cell.VerticalAlignment = VerticalAlignment.Center;
            Image img = null;
            switch (uiDeviceStatusExtended)
            {
                case UIDeviceStatusExtended.Online:
                    img = cell.AddParagraph().AddImage(imgURLDeviceGood);
                    break;
                case UIDeviceStatusExtended.OnlineNoInfo:
                    img = cell.AddParagraph().AddImage(imgURLDeviceNoInfo);
                    break;
                default:
                    img = cell.AddParagraph().AddImage(imgURLDeviceError);
                    break;
            }
            img.Width = "0.4cm";
            img.Height = "0.4cm";

            cell = row.Cells[1];
            cell.AddParagraph(statusText);

            return table;

        }

        /// <summary>
        /// Compares the upper-cased enum name: NoInformation, NotReachable and None share the
        /// "none" remediation text, Success gets the success title, and any other value gets the
        /// unknown error text.
        /// </summary>
        private string GetConnectivityStatus(ConnectivityStatus connectivityStatus)
        {
            string displayText = string.Empty;
            switch (connectivityStatus.ToString().ToUpper())
            {
                case "NOINFORMATION":
                case "NOTREACHABLE":
                case "NONE":
                    displayText = (dictResourceStrings["NoneRemediationDisplayText".ToLower()]);
                    break;
                case "SUCCESS":
                    displayText = (dictResourceStrings["stringSuccessTitle".ToLower()]);
                    break;
                default:
                    displayText = (dictResourceStrings["stringUnknownError".ToLower()]);
                    break;
            }
            return displayText;
        }

        /// <summary>
        /// Text has the form "&lt;credentials&gt; / &lt;status&gt;": the prefix is the "set" string
        /// when credentials exist and the default credentials string otherwise.
        /// </summary>
        private String GetCredentialsColCellRender(bool hasCredentials, LSCredentialStatus credentialsStatus)
        {
            string text = string.Empty;

            text = dictResourceStrings["stringDefaultCredentials".ToLower()];

            if (hasCredentials)
                text = dictResourceStrings["stringSet".ToLower()];

            // Only the Failed status uses a fixed string; NotTried and all other statuses build
            // the key from the enum name, e.g. "nottriedcredentialdisplaytext".
            switch (credentialsStatus.ToString().ToUpper())
            {
                case "NOTTRIED":
                    text = text + " / " + dictResourceStrings[(credentialsStatus.ToString() + "CredentialDisplayText").ToLower()];
                    break;
                case "FAILED":
                    text = text + " / " + dictResourceStrings["failunsupportedbehaviordisplaytext"];
                    break;
                default:
                    text = text + " / " + dictResourceStrings[(credentialsStatus.ToString() + "CredentialDisplayText").ToLower()];
                    break;
            };
            return text;
        }
        #endregion
    }
}
