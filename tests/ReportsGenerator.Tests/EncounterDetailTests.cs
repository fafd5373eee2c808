/*
 * Tests that the encounter detail report writes one row per visit under a header row, on one sheet
 * named by the report title. The fixed visit fields come first, then services, IPPE answers,
 * history, exam, the medical decision, notes and the question columns. Visit builds a visit filled
 * in for every decision method and history type. Each test then changes only the selectors, such
 * as decisionType, historyType, the split and method flags, SkipEmptyHistory or note formatting.
 * It checks which text lands in which column. Write, Data, QA and Ask keep the setup short, and
 * each test disposes its reader after reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DocumentFormat.OpenXml.Spreadsheet;
using Mibemex.DataAccess.Provided.Questions;
using ReportsGenerator.DataLoading;
using ReportsGenerator.ExcelReports;
using Xunit;

namespace ReportsGenerator.Tests
{
    // The sheet's column state and the question-name marks are static
    [Collection("EncounterDetail")]
    public class EncounterDetailTests : CommaDecimalCulture
    {
        /// <summary>
        /// Used as the report title; the asserts expect it as both the only sheet name and the
        /// workbook title.
        /// </summary>
        private const string Title = "Encounters";

        [Fact]
        public void WritesOneRowPerVisitWithItsValues()
        {
            // Sets every fixed field on one visit and adds a second visit with only the defaults,
            // so both a full row and a default row are checked.
            encounterDetailData data = Data();
            var visit = Visit(1);
            visit.patientID = "P1"; visit.patient = "Ann Lee"; visit.gender = "F"; visit.dateOfBirth = "1/2/1950";
            visit.auditDate = "3/4/2024"; visit.visitDate = new DateTime(2024, 2, 5); visit.status = "Done";
            visit.provider = "Dr. A"; visit.specialty = "Cardiology"; visit.serviceType = "99213"; visit.requester = "Req";
            // conversionFactorPercentage 85 is written as the fraction 0.85.
            visit.reviewer = "Rev"; visit.payor = "Medicare"; visit.feeSchedule = "2024"; visit.conversionFactorPercentage = 85;
            visit.faceToFace = "15"; visit.counseling = "5";
            visit.ProviderCode = "99213"; visit.ReviewerCode = "99214"; visit.DC = "Yes";
            visit.providerRVU = 1.5; visit.userRVU = 2.25; visit.providerFee = 100.5m; visit.userFee = 120m; visit.feeDifference = 19.5m;
            visit.variance = "Under"; visit.points = 3;
            visit.services.Add(1, new LoadVisitData.ProcessedServicesData());
            visit.services[1].Provider.procedureText = "99213";
            visit.services[1].Reviewer.procedureText = "99214";
            visit.IPPEQA = QA(new[] { "Eligible?" }, new[] { "Yes" });
            visit.historyLevel = "Detailed"; visit.examType = "1997"; visit.examLevel = "Expanded";
            visit.examList.AddRange(new[] { "Eyes", "Ears" });
            visit.decisionTypeText = "Marshfield"; visit.decisionLevel = "Low";
            data.visits.Add(visit);
            data.visits.Add(Visit(1));

            using (WorkbookReader book = Write(data))
            {
                Assert.Equal(new[] { Title }, book.SheetNames);
                Assert.Equal(Title, book.Title);
                List<string> header = book.RowTexts(Title, 1);
                List<string> row = book.RowTexts(Title, 2);
                // The four "0" cells after counseling come from the time fields Visit sets to "0".
                // Money and RVU values are written without trailing zeros (100.5, 120).
                Assert.Equal(new[] { "P1", "Ann Lee", "F", "1/2/1950", "3/4/2024", visit.visitDate.ToShortDateString(), "Done",
                    "Dr. A", "Cardiology", "99213", "Req", "Rev", "Medicare", "2024", "0.85", "15", "5", "0", "0", "0", "0",
                    "99213", "99214", "Yes", "1.5", "2.25", "100.5", "120", "19.5", "Under", "3" }, row.Take(31));
                Assert.Equal("Provider Services", header[31]);
                // Each services cell only has to contain its code; the rest of its text is not
                // pinned down.
                Assert.True(row[31].Contains("99213") && row[32].Contains("99214"));
                // Question/answer pairs are written as "question - answer".
                Assert.Equal(new[] { "Eligible? - Yes", "Detailed" }, row.Skip(33).Take(2));
                // The exam list is joined with newlines.
                Assert.Equal(new[] { "1997", "Expanded", "Eyes\nEars", "Marshfield", "Low" }, row.Skip(36).Take(5));
                // The default visit's row must still have a cell in every header column.
                Assert.Equal(new[] { header.Count, header.Count }, new[] { row.Count, book.RowTexts(Title, 3).Count });

                Worksheet sheet = book.Sheet(Title);
                Assert.Equal("A1:BP4", sheet.GetFirstChild<SheetDimension>().Reference.Value);
                Cell conversion = book.FindCell(Title, "O2");
                Assert.Equal(CellValues.Number, conversion.DataType.Value);
                Assert.Equal(1U + 11, conversion.StyleIndex.Value);
                // The header row has style 3, and the two visit rows have styles 1 and 2.
                Assert.Equal(new uint[] { 3, 1, 2 }, sheet.Descendants<Row>().Select(r => r.StyleIndex.Value));
                Assert.Empty(book.MissingRelationships());
            }
        }

        /// <summary>
        /// Without split subcategories, the whole decision goes into the single "Medical Decision"
        /// column (AP). Types 1, 2 and 3 give the Marshfield, Trailblazer and AMA texts on rows 2
        /// to 4. Rows 5 to 7 stay empty: an AMA visit with no decision, an AMA visit with only a
        /// problem level, and type 0.
        /// </summary>
        [Fact]
        public void UnsplitDecisionShowsTheVisitsMethod()
        {
            encounterDetailData data = Data();
            data.visits.AddRange(new[] { 1, 2, 3, 3, 3, 0 }.Select(Visit));
            data.visits[3].amaDecision = null;
            // a level without problems, data or risks is no AMA decision
            var levelOnly = new encounterDetailData.AMAReportDecision();
            levelOnly.problems.strLevel = "Low";
            data.visits[4].amaDecision = levelOnly;

            using (WorkbookReader book = Write(data))
            {
                Assert.Equal("Medical Decision", book.Text(Title, "AP1"));
                Assert.Equal("Encounter Notes", book.Text(Title, "AQ1"));
                // The Marshfield text lists each level, then the items behind it
                // (establishedImproved 1, review80000), with blank lines between the sections.
                Assert.Equal("Diagnosis or Management Options:      Low\n"
                    + "1 Established diagnosis - improved, well-controlled, resolving, or resolved\n\n"
                    + "Amount/Complexity of Data:      Minimal\n"
                    + "- Review and/or order of clinical lab tests (CPT codes in the 80000 series)\n\n"
                    + "Risk:      Moderate\nPresenting Problem:\n- One chronic illness", book.Text(Title, "AP2"));
                Assert.StartsWith("Number of Diagnosis:\n1 New or established problems", book.Text(Title, "AP3"));
                Assert.EndsWith("\n\nRisk:      High\n\nManagement Options:\n- Surgery", book.Text(Title, "AP3"));
                // The AMA text gives the problem and data items without their levels, then the
                // risk level and risks.
                Assert.Equal("One self-limited problem\nReviewed notes\n\nRisk:      Low\n"
                    + "Risk of Complications and/or Morbidity or Mortality of Patient Management:\n- OTC drugs", book.Text(Title, "AP4"));
                Assert.Equal(new[] { "", "", "" }, new[] { "AP5", "AP6", "AP7" }.Select(c => book.Text(Title, c)));
            }
        }

        /// <summary>
        /// Each method fills its own block starting at column index 41 (AP). Two shared risk
        /// columns come just before Encounter Notes. AMA and Marshfield take four columns each and
        /// Trailblazer three. All three methods give 41+4+4+3+2 = 54 (BC), Marshfield alone 41+4+2
        /// = 47 (AV), AMA with Marshfield 51 (AZ), Marshfield with Trailblazer 50 (AY), and
        /// Trailblazer alone 46 (AU).
        /// </summary>
        [Theory]
        [InlineData(true, true, true, "AMA MDM Problem Level", "BC")]
        [InlineData(false, true, false, "Diagnosis/Management Level", "AV")]
        [InlineData(true, true, false, "AMA MDM Problem Level", "AZ")]
        [InlineData(false, true, true, "Marshfield Diagnosis/Management Level", "AY")]
        [InlineData(false, false, true, "Number of Diagnosis", "AU")]
        public void SplitDecisionFillsOwnBlockAndBlanksTheOthers(bool ama, bool marshfield, bool tb, string firstHeader, string notesColumn)
        {
            encounterDetailData data = Data();
            data.SplitDecisionSubcategories = true;
            data.HasDecisionAMA = ama;
            data.HasDecisionMarshfield = marshfield;
            data.HasDecisionTB = tb;
            var expected = new List<Dictionary<string, string>>();
            // Prefixes such as "AMA MDM " are expected on header names only when more than one
            // method is on.
            bool several = (ama ? 1 : 0) + (marshfield ? 1 : 0) + (tb ? 1 : 0) > 1;
            if (ama)
            {
                // Rows are added in AMA, Marshfield, Trailblazer order, and expected[i] matches
                // row i + 2.
                data.visits.Add(Visit(3));
                string prefix = several ? "AMA MDM " : "";
                expected.Add(new Dictionary<string, string>
                {
                    { prefix + "Problem Level", "Moderate" }, { prefix + "Number and Complexity of Problems Addressed", "One self-limited problem" },
                    { prefix + "Data Level", "Limited" }, { prefix + "Amount and/or Complexity of Data", "Reviewed notes" }, { "MDM Risk Level", "Low" },
                    { "MDM Risk", "Risk of Complications and/or Morbidity or Mortality of Patient Management:\n- OTC drugs" }
                });
            }
            if (marshfield)
            {
                // any type but 2 and 3 is a Marshfield row
                data.visits.Add(Visit(0));
                string prefix = several ? "Marshfield " : "";
                expected.Add(new Dictionary<string, string>
                {
                    { prefix + "Diagnosis/Management Level", "Low" },
                    { prefix + "Diagnosis or Management Options", "1 Established diagnosis - improved, well-controlled, resolving, or resolved" },
                    { prefix + "Data Level", "Minimal" },
                    { prefix + "Amount/Complexity of Data", "- Review and/or order of clinical lab tests (CPT codes in the 80000 series)" },
                    { "MDM Risk Level", "Moderate" }, { "MDM Risk", "Presenting Problem:\n- One chronic illness" }
                });
            }
            if (tb)
            {
                data.visits.Add(Visit(2));
                string prefix = several ? "Trailblazer " : "";
                expected.Add(new Dictionary<string, string>
                {
                    { prefix + "Number of Diagnosis", "Number of Diagnosis:\n1 New or established problems for which the diagnosis and/or treatment plan is evident with or without diagnostic confirmation\nProblems:\nProblem:  Cough -- Plausible Diagnoses:  URI -- New or Current Drugs:  None" },
                    { prefix + "Management Options", "Management Options:\nRadiation therapy" },
                    { prefix + "Amount and Complexity of Data", "Amount and Complexity of Data Reviewed or Ordered:\n4+ Order and/or review medically reasonable and necessary clinical laboratory procedures Note: Count laboratory panels as one procedure" },
                    { "MDM Risk Level", "High" }, { "MDM Risk", "Management Options:\n- Surgery" }
                });
            }

            using (WorkbookReader book = Write(data))
            {
                List<string> header = book.RowTexts(Title, 1);
                int notes = header.IndexOf("Encounter Notes");
                Assert.Equal(firstHeader, header[41]);
                Assert.Equal(notesColumn, ExcelUtilities.GetColumnFromIndex(notes));
                Assert.Equal(new[] { "MDM Risk Level", "MDM Risk" }, header.Skip(notes - 2).Take(2));
                for (int i = 0; i < expected.Count; i++)
                {
                    List<string> row = book.RowTexts(Title, i + 2);
                    Assert.Equal(header.Count, row.Count);
                    // A row must show its own method's values and blanks under every other
                    // method's headers.
                    Assert.Equal(Enumerable.Range(41, notes - 41).Select(c => expected[i].TryGetValue(header[c], out string v) ? v : ""),
                        row.Skip(41).Take(notes - 41));
                    // Every expected key must be an actual header name, so a misnamed column
                    // cannot pass as blank.
                    Assert.Equal(expected[i].Count, expected[i].Keys.Intersect(header).Count());
                }
            }
        }

        [Fact]
        public void HistoryFollowsTheVisitsHistoryType()
        {
            // Pairs each visit with the text expected in the History column (AJ); rows follow the
            // order of the list.
            var cases = new List<(encounterDetailData.visitStruct, string)>();
            var marshfield = Visit(1);
            cases.Add((marshfield, "2 chronic diseases\nChief Complaint Documented:\nCough\n\n"
                + "History of Present Illness (HPI):            Brief\nLocation, Duration\n\n"
                + "Review of Systems (ROS):                     Complete\nEyes\n\n"
                + "Past, Family & Social History (PFSH):     Pertinent\nPAST:\nSurgery\n\nFAMILY:\n\nSOCIAL:"));
            var skipEmpty = Visit(1);
            // With SkipEmptyHistory, sections that have a level but no documented items are left
            // out, leaving only the chief complaint.
            skipEmpty.SkipEmptyHistory = true;
            cases.Add((skipEmpty, "Chief Complaint Documented:\nCough\n"));
            var nothingDocumented = Visit(1);
            // Replacing PFSHLists with one that has only an HPI level gives an empty history cell.
            nothingDocumented.PFSHLists = new encounterDetailData.PFSHStruct { HPILevel = "Brief" };
            cases.Add((nothingDocumented, ""));
            var ippe = Visit(1);
            // History type 1 writes the IPPE sections from IPPELists.
            ippe.historyType = 1;
            cases.Add((ippe, "Review Medical and Social History\nSmoking, Alcohol\n"
                + "Review Potential Risk Factors for Depression\n\nReview Functional Ability and Level of Safety\n\n"
                + "Examination\nBMI\n\nEnd of Life Planning\n\nEducation, Counseling, and Referrals"));
            var awvInitial = Visit(1);
            awvInitial.historyType = 2;
            // History type 2 writes the AWV sections; service type G0438 gives the "Establish"
            // wording and G0439 the "Update" wording.
            awvInitial.serviceType = "G0438";
            cases.Add((awvInitial, "Health Risk Assessment\nVitals\n\nEstablish Medical/Family History\n\n"
                + "Review Potential Risk Factors for Depression\nPHQ-2\n\nReview Functional Ability and Level of Safety\n\n"
                + "Assessment\n\nEstablish List of Providers and Suppliers\n\nDetection of Cognitive Impairment\n\n"
                + "Establish Written Screening Schedule\n\nEstablish List of Risk Factors and Conditions\n\n"
                + "Furnish Personalized Health Advice and Referral"));
            var awvSubsequent = Visit(1);
            awvSubsequent.historyType = 2;
            awvSubsequent.serviceType = "G0439";
            cases.Add((awvSubsequent, "Update Health Risk Assessment\nVitals\n\nUpdate Medical/Family History\n\n"
                + "Assessment\n\nUpdate List of Providers and Suppliers\n\nDetection of Cognitive Impairment\n\n"
                + "Update Written Screening Schedule\n\nUpdate List of Risk Factors and Conditions\n\n"
                + "Furnish Personalized Health Advice and Referral"));
            var other = Visit(1);
            // History type 3 matches none of the branches above and gives an empty cell.
            other.historyType = 3;
            cases.Add((other, ""));
            encounterDetailData data = Data();
            data.visits.AddRange(cases.Select(c => c.Item1));

            using (WorkbookReader book = Write(data))
            {
                Assert.Equal("History", book.Text(Title, "AJ1"));
                Assert.Equal(cases.Select(c => c.Item2), cases.Select((c, i) => book.Text(Title, "AJ" + (i + 2))));
            }
        }

        [Fact]
        public void QuestionsLandUnderTheirOwnHeadings()
        {
            // the other question types are named once for all reports: take their names from the set
            var remaining = OtherQuestionSet.GetRemainingTypes().Where(t => t.Key < 35 || t.Key > 37).ToList();
            // The test uses the first, second and last remaining types, so it needs at least two.
            Assert.True(remaining.Count >= 2);

            var first = Visit(1);
            first.medicalNecessity = "Met";
            first.medicalNecessityQA = QA(new[] { "Necessary?" }, new[] { "No" });
            // yesOnly keeps only questions answered "Yes", so "Written report?" is dropped.
            Ask(first, 1, new[] { "Seen by consultant?", "Written report?" }, new[] { "Yes", "No" }, yesOnly: true);
            Ask(first, 4, new[] { "Both providers?" }, new[] { "Yes" });
            Ask(first, 5, new[] { "Covered?", "", "Indication?" }, new[] { "", "", "Chest pain" }, notBlankOnly: true);
            Ask(first, remaining[1].Key, new[] { "Second?" }, new[] { "B" });
            Ask(first, remaining.Last().Key, new[] { "Last?" }, new[] { "Z" });
            // Type 35 is one of the excluded keys, so its answer must never appear.
            Ask(first, 35, new[] { "Skipped?" }, new[] { "Never shown" });
            var second = Visit(1);
            // SplitSharedCode fills its own "Split/Shared Code" column next to the type-4
            // questions.
            second.SplitSharedCode = "99213";
            Ask(second, 4, new[] { "Both providers?" }, new[] { "Yes" });
            Ask(second, remaining[0].Key, new[] { "First?" }, new[] { "A" });
            encounterDetailData data = Data();
            data.visits.Add(first);
            data.visits.Add(second);

            // writing the same data again gives the same columns and answers
            for (int pass = 0; pass < 2; pass++)
            {
                using (WorkbookReader book = Write(data))
                {
                    List<string> header = book.RowTexts(Title, 1);
                    Assert.Equal("Encounter Notes", header[42]);
                    // The header ends with one column per remaining question type; a second pass
                    // must not add more.
                    Assert.Equal(remaining.Select(t => t.Value), header.Skip(60));
                    var answers = new[]
                    {
                        new Dictionary<string, string>
                        {
                            { "Consult Requirements Questions", "Seen by consultant? - Yes" }, { "Medical Necessity", "Met" },
                            { "Medical Necessity Questions", "Necessary? - No" }, { "NCD Questions", "\nIndication? - Chest pain" },
                            { remaining[1].Value, "Second? - B" }, { remaining.Last().Value, "Last? - Z" }
                        },
                        new Dictionary<string, string>
                        {
                            { "Split/Shared Code", "99213" },
                            { "Split/Shared Questions", "Both providers? - Yes" }, { remaining[0].Value, "First? - A" }
                        }
                    };
                    for (int i = 0; i < answers.Length; i++)
                    {
                        List<string> row = book.RowTexts(Title, i + 2);
                        // From column 43 on, each row must hold exactly its own answers and blanks
                        // everywhere else.
                        Assert.Equal(header.Skip(43).Select(h => answers[i].TryGetValue(h, out string v) ? v : ""), row.Skip(43));
                    }
                    Assert.DoesNotContain(book.RowTexts(Title, 2), t => t.Contains("Never shown"));
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void NotesKeepTheirFormattingOnlyWhenAsked(bool keepFormatting)
        {
            encounterDetailData data = Data();
            data.ReportPreferences.KeepNoteFormatting = keepFormatting;
            var visit = Visit(1);
            // The RTF has plain text followed by a bold group, read back as "Plain Bold" in the
            // notes column AQ.
            visit.notes = @"{\rtf1\ansi Plain {\b Bold}\par}";
            data.visits.Add(visit);

            using (WorkbookReader book = Write(data))
            {
                Cell note = book.FindCell(Title, "AQ2");
                Assert.Equal(keepFormatting ? CellValues.SharedString : CellValues.String, note.DataType.Value);
                Assert.Equal("Plain Bold", book.Text(Title, "AQ2").Trim());
                if (keepFormatting)
                {
                    SharedStringItem item = book.SharedString(int.Parse(note.CellValue.Text));
                    Assert.Equal(new[] { "Plain", "Bold" }, item.Elements<Run>().Select(r => r.InnerText.Trim()));
                    // Only the second run carries Bold.
                    Assert.Equal(new[] { false, true }, item.Elements<Run>().Select(r => r.RunProperties.GetFirstChild<Bold>() != null));
                }
            }
        }

        private static WorkbookReader Write(encounterDetailData data)
        {
            // Writes the encounter detail package to the path Write supplies and returns a reader
            // over it.
            return WorkbookReader.Write(path => new EncounterDetailSpreadSheet().CreatePackage(path, data));
        }

        private static encounterDetailData Data()
        {
            // A title must be set; it names the sheet and the workbook.
            encounterDetailData data = new encounterDetailData();
            data.reportData.title = Title;
            return data;
        }

        // A visit with data for every decision method and history type
        private static encounterDetailData.visitStruct Visit(int decisionType)
        {
            var visit = new encounterDetailData.visitStruct { decisionType = decisionType, DC = "Yes" };
            // These time fields are set to "0" so the default row's time cells read "0".
            visit.faceToFace = visit.counseling = visit.prolongedFaceToFace = visit.psychotherapyFaceToFace = visit.clinicalStaff = visit.prolongedClinicalStaff = "0";
            var marshfield = visit.marshfield;
            marshfield.MarshfieldManagement.level = "Low";
            marshfield.MarshfieldManagement.establishedImproved = 1;
            marshfield.amountComplexity.level = "Minimal";
            marshfield.amountComplexity.review80000 = true;
            marshfield.riskLevel = "Moderate";
            marshfield.risks.presentingProblems.Add("One chronic illness");
            var tb = visit.trailblazer;
            // The three entries become the problem, plausible diagnoses and drugs parts of the
            // Trailblazer problem line.
            tb.problems.Add(new[] { "Cough", "URI", "None" });
            tb.TrailblazerManagement.radiationTherapy = true;
            // labProcedures 5 is expected under the "4+" laboratory line.
            tb.amountComplexity.labProcedures = 5;
            tb.risks.riskLevel = "High";
            tb.risks.managementOptions.Add("Surgery");
            var ama = visit.amaDecision;
            ama.problems.strLevel = "Moderate";
            ama.problems.SelfLimited = 1;
            ama.problems.SelfLimitedText = "One self-limited problem";
            ama.data.level = 2;
            ama.data.strLevel = "Limited";
            ama.data.NoteReview = 1;
            ama.data.NoteReviewText = "Reviewed notes";
            ama.riskLevel = "Low";
            ama.risks.amaRisks.Add("OTC drugs");
            var pfsh = visit.PFSHLists;
            pfsh.chronicDiseaseCount = "2 chronic diseases";
            pfsh.chiefComplaintIsDocumented = true;
            pfsh.chiefComplaint = "Cough";
            pfsh.HPILevel = "Brief";
            pfsh.HPIList.AddRange(new[] { "Location", "Duration" });
            pfsh.ROSLevel = "Complete";
            pfsh.ROSList.Add("Eyes");
            pfsh.PFSHLevel = "Pertinent";
            pfsh.PastList.Add("Surgery");
            visit.IPPELists.HistoryList.AddRange(new[] { "Smoking", "Alcohol" });
            visit.IPPELists.ExamComponenetsRequiredList.Add("BMI");
            visit.AWVLists.HealthRiskAssessmentList.Add("Vitals");
            visit.AWVLists.PotentialRiskFacorsList.Add("PHQ-2");
            return visit;
        }

        /// <summary>
        /// Questions and answers are parallel lists: answer i belongs to question i.
        /// </summary>
        private static encounterDetailData.QAStruct QA(string[] questions, string[] answers)
        {
            return new encounterDetailData.QAStruct { question = questions.ToList(), answer = answers.ToList() };
        }

        /// <summary>
        /// Adds one question block of the given type to the visit. yesOnly and notBlankOnly set the
        /// filters that limit which answers are printed.
        /// </summary>
        private static void Ask(encounterDetailData.visitStruct visit, int type, string[] questions, string[] answers, bool yesOnly = false, bool notBlankOnly = false)
        {
            var question = new OtherQuestionData();
            question.QuestionType = type;
            question.QuestionData = QA(questions, answers);
            question.printOnlyIfYes = yesOnly;
            question.printOnlyIfNotBlank = notBlankOnly;
            visit.otherQuestions.Add(question);
        }
    }
}
