// Stands in for the product's business-logic library (namespace LocksmithBusinessLogic.ReportMgmt), written from its callers in src/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BusinessObjects;
using Common;
using LocksmithBusinessLogic.Localization;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;

namespace LocksmithBusinessLogic.ReportMgmt
{
    /// <summary>
    /// The executive summary of a group as a PDF: devices per assessment state, open recommendations
    /// per risk and the policies assessed, in the font family the web app's font resolver serves.
    /// </summary>
    internal static class ExecutiveSummaryPdf
    {
        private const string FontFamily = "HPSimplified";

        internal static MemoryStream Render(string groupName, string user, List<DeviceVO> devices, RecommendationsScore score, List<PolicyItems> policies)
        {
            var text = new DisplayStringsManager().Get("en");
            var title = text["stringexecutivesummary"];
            var document = new Document();
            document.Info.Title = title;
            document.Info.Author = text["stringhpjetadvantagesecuritymanager"];
            var normal = document.Styles["Normal"];
            normal.Font.Name = FontFamily;
            normal.Font.Size = 10;

            var section = document.AddSection();
            section.PageSetup = document.DefaultPageSetup.Clone();
            section.PageSetup.PageFormat = PageFormat.A4;
            section.PageSetup.TopMargin = "4cm";
            section.PageSetup.LeftMargin = section.PageSetup.RightMargin = "1.5cm";

            var header = section.Headers.Primary.AddParagraph();
            header.Format.Font.Size = 8;
            header.Format.Alignment = ParagraphAlignment.Right;
            header.AddText(text["stringpage"] + " ");
            header.AddPageField();
            header.AddText(" " + text["stringof"] + " ");
            header.AddNumPagesField();
            header = section.Headers.Primary.AddParagraph(text[DataConstants.SELBELIAReportHeaderResourceKey] + ": " + title);
            header.Format.Font.Size = 14;
            header.Format.Font.Bold = true;
            section.Headers.Primary.AddParagraph(text["stringgroup"] + ": " + (groupName == Store.AllDevicesGroupName ? text["alldevices"] : groupName));
            section.Headers.Primary.AddParagraph(DateTime.Now.ToString("yyyy-MM-dd HH:mm") + " (" + user + ")");

            var footer = section.Footers.Primary.AddParagraph(text["stringreportfooter"]);
            footer.Format.Font.Size = 7;
            footer.Format.Font.Color = Colors.Gray;

            Heading(section, text["assessmentstatusheadertext"]);
            var states = new[]
            {
                Tuple.Create(UIAssessmentStatus.NotAssessed, "notassessedseveritydisplaytext"),
                Tuple.Create(UIAssessmentStatus.Passed, "passseveritydisplaytext"),
                Tuple.Create(UIAssessmentStatus.Error, "stringerror"),
                Tuple.Create(UIAssessmentStatus.HighRiskFail, "highseveritydisplaytext"),
                Tuple.Create(UIAssessmentStatus.MediumRiskFail, "mediumseveritydisplaytext"),
                Tuple.Create(UIAssessmentStatus.LowRiskFail, "lowseveritydisplaytext")
            };
            var rows = states.Select(s => new[] { text[s.Item2], devices.Count(d => d.UIAssessmentStatus == s.Item1).ToString() }).ToList();
            rows.Add(new[] { text["stringtotal"], devices.Count.ToString() });
            Table(section, new[] { text["assessmentstatusheadertext"], text["stringdevices"] }, rows, text);

            Heading(section, text["recommendationsheadertext"]);
            Table(section, new[] { text["stringrisk"], text["recommendationsheadertext"] }, new List<string[]>
            {
                new[] { text["highseveritydisplaytext"], score.NumRecsHighSeverityNoPass.ToString() },
                new[] { text["mediumseveritydisplaytext"], score.NumRecsMediumSeverityNoPass.ToString() },
                new[] { text["lowseveritydisplaytext"], score.NumRecsLowSeverityNoPass.ToString() },
                new[] { text["passseveritydisplaytext"], score.NumRecsPass.ToString() }
            }, text);

            Heading(section, text["stringpolicyitemsassessed"]);
            Table(section, new[] { text["stringpolicies"], text["highseveritydisplaytext"], text["mediumseveritydisplaytext"], text["lowseveritydisplaytext"] },
                policies.Select(p => new[] { p.Name }.Concat(p.SeverityDetails.Select(s => s.DevicesCount.ToString())).ToArray()).ToList(), text);

            var renderer = new PdfDocumentRenderer(true) { Document = document };
            renderer.RenderDocument();
            var stream = new MemoryStream();
            renderer.PdfDocument.Save(stream, false);
            stream.Position = 0;
            return stream;
        }

        private static void Heading(Section section, string heading)
        {
            var paragraph = section.AddParagraph(heading);
            paragraph.Format.Font.Size = 12;
            paragraph.Format.Font.Bold = true;
            paragraph.Format.SpaceBefore = "0.6cm";
            paragraph.Format.SpaceAfter = "0.2cm";
        }

        private static void Table(Section section, string[] headings, List<string[]> rows, Dictionary<string, string> text)
        {
            var table = section.AddTable();
            table.Borders.Width = 0.75;
            foreach (var _ in headings)
            {
                table.AddColumn(Unit.FromCentimeter(headings.Length > 2 ? 4 : 6));
            }

            var row = table.AddRow();
            row.HeadingFormat = true;
            row.Shading.Color = Colors.LightGray;
            row.Format.Font.Bold = true;
            for (int i = 0; i < headings.Length; i++)
            {
                row.Cells[i].AddParagraph(headings[i]);
            }

            if (rows.Count == 0)
            {
                row = table.AddRow();
                row.Cells[0].MergeRight = headings.Length - 1;
                row.Cells[0].AddParagraph(text["stringnorowstoshow"]);
            }

            foreach (var cells in rows)
            {
                row = table.AddRow();
                for (int i = 0; i < headings.Length; i++)
                {
                    row.Cells[i].AddParagraph(cells[i]);
                }
            }
        }
    }
}
