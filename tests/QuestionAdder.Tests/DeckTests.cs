/*
 * xUnit tests that write decks to temporary files and read them back with OpenExisting. One test
 * goes through the form's buttons, one covers each file format, and one uses a file in neither
 * format.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace QuestionAdder {
    public class DeckTests {

        #region Helpers
        /// <summary>
        /// Gives each card values tied to its index, so card 1 gets answer a1, notes n1, interval
        /// 4, lastChecked 2 and eFactor 2.3. This lets a round trip catch swapped or shifted
        /// fields.
        /// </summary>
        private static SRSQuestionsClass Deck(params string[] questions) {
            SRSQuestionsClass s = SRSQuestionsClass.CreateNew();
            s.currentRepetitionID = 7;
            for (int i = 0; i < questions.Length; i++) {
                s.deck.Add(new DataField { Question = questions[i], Answer = "a" + i, Notes = "n" + i, interval = i + 3, lastChecked = i + 1, eFactor = 1.3f + i });
            }
            return s;
        }
        #endregion

        #region Tests
        [Fact]
        public void WindowAddsAndSavesAQuestion() {
            string path = Path.GetTempFileName();
            using (FileStream f = new FileStream(path, FileMode.Create)) {
                Deck("old").Save(FileType.SRS, f);
            }
            // Because the deck comes from a file, the test expects Save to write back to that file
            // rather than open the Save As dialog, which would block the test.
            Form1 form = new Form1(path);
            form.Show();
            form.Controls["questionBox"].Text = "new";
            form.Controls["answerBox"].Text = "answer";
            ((Button)form.Controls["addButton"]).PerformClick();
            ((Button)form.Controls["saveButton"]).PerformClick();
            // Closing runs OnFormClosed, which closes the deck's stream before the file is
            // reopened below.
            form.Close();
            SRSQuestionsClass s = SRSQuestionsClass.OpenExisting(path);
            // Releases the file that was just reopened.
            s.CloseFileStream();
            Assert.Equal(new[] { "old", "new" }, s.deck.ConvertAll(d => d.Question));
            Assert.Equal("answer", s.deck[1].Answer);
            Assert.Equal(2.5f, s.deck[1].eFactor);
        }

        [Theory]
        [InlineData(FileType.SRS)]
        [InlineData(FileType.XML)]
        public void BothFormatsRoundTrip(FileType type) {
            string path = Path.GetTempFileName();
            using (FileStream f = new FileStream(path, FileMode.Create)) {
                Deck("q0", "q1").Save(type, f);
            }
            SRSQuestionsClass s = SRSQuestionsClass.OpenExisting(path);
            s.CloseFileStream();
            Assert.Equal(7, s.currentRepetitionID);
            for (int i = 0; i < 2; i++) {
                DataField d = s.deck[i];
                // The boxed values are compared with Equals, so each field must match in type as
                // well as in value.
                Assert.Equal(new object[] { "q" + i, "a" + i, "n" + i, i + 3, i + 1, 1.3f + i }, new object[] { d.Question, d.Answer, d.Notes, d.interval, d.lastChecked, d.eFactor });
            }
        }

        [Fact]
        public void OpenExistingOfAnotherFileIsNull() {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "neither SRS nor XML");
            Assert.Null(SRSQuestionsClass.OpenExisting(path));
        }
        #endregion
    }
}
