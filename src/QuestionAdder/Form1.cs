/*
 * Windows form for typing question, answer and notes cards into an SRS deck and saving the deck as
 * .srs or .xml. Both constructors build the controls and start a new deck; the path constructor
 * then tries to open a file and keeps the new deck if that fails. Save writes through the deck's
 * current file stream, or goes to Save As when there is none. Closing the form closes the deck's
 * stream.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace QuestionAdder {
    public class Form1 : Form {

        #region Properties
        private SRSQuestionsClass srs;
        private TextBox questionBox;
        private TextBox answerBox;
        private TextBox notesBox;
        private Label countLabel;
        #endregion

        #region Constructors
        public Form1() {
            // Controls must exist before ShowCount, which writes to countLabel.
            InitializeComponent();
            srs = SRSQuestionsClass.CreateNew();
            ShowCount();
        }

        /// <summary>
        /// Chaining to the default constructor means srs already holds a new deck, so the early
        /// return and the caught exception both leave that empty deck in place.
        /// </summary>
        public Form1(string fName) : this() {
            try {
                SRSQuestionsClass s = SRSQuestionsClass.OpenExisting(fName);
                if (s == null) {
                    MessageBox.Show(fName + " is neither an SRS nor an XML deck; starting a new deck.");
                    return;
                }
                srs = s;
                ShowCount();
            }
            catch (Exception ex) {
                MessageBox.Show("Can't open " + fName + ": " + ex.Message + "\nStarting a new deck.");
            }
        }
        #endregion

        #region Controls
        private void InitializeComponent() {
            Text = "QuestionAdder";
            ClientSize = new Size(400, 300);
            questionBox = AddBox("questionBox", "Question", 10);
            answerBox = AddBox("answerBox", "Answer", 80);
            notesBox = AddBox("notesBox", "Notes", 150);
            AddButton("addButton", "Add", 10, addButton_Click);
            AddButton("saveButton", "Save", 100, saveButton_Click);
            AddButton("saveAsButton", "Save As...", 190, saveAsButton_Click);
            countLabel = new Label();
            countLabel.Name = "countLabel";
            countLabel.SetBounds(280, 265, 110, 20);
            Controls.Add(countLabel);
        }

        /// <summary>
        /// Puts a caption above a multiline box that starts 17 below top; with tops 10, 80 and 150
        /// the boxes end at 72, 142 and 212, so they don't overlap. The Name lets callers find the
        /// box through Controls.
        /// </summary>
        private TextBox AddBox(string name, string caption, int top) {
            Label l = new Label();
            l.Name = name + "Label";
            l.Text = caption;
            l.SetBounds(10, top, 380, 15);
            TextBox t = new TextBox();
            t.Name = name;
            t.Multiline = true;
            t.SetBounds(10, top + 17, 380, 45);
            Controls.Add(l);
            Controls.Add(t);
            return t;
        }

        private void AddButton(string name, string caption, int left, EventHandler click) {
            Button b = new Button();
            b.Name = name;
            b.Text = caption;
            b.SetBounds(left, 260, 80, 25);
            b.Click += click;
            Controls.Add(b);
        }

        private void ShowCount() {
            countLabel.Text = srs.deck.Count + " questions";
        }
        #endregion

        #region Events
        private void addButton_Click(object sender, EventArgs e) {
            DataField d = new DataField();
            d.Question = questionBox.Text;
            d.Answer = answerBox.Text;
            d.Notes = notesBox.Text;
            // New cards start with an eFactor of 2.5.
            d.eFactor = 2.5f;
            srs.deck.Add(d);
            questionBox.Clear();
            answerBox.Clear();
            notesBox.Clear();
            ShowCount();
        }

        private void saveButton_Click(object sender, EventArgs e) {
            // With no file stream there is nowhere to write, so the user is sent to Save As to
            // pick a file.
            if (srs.GetFileStream() == null) {
                saveAsButton_Click(sender, e);
            }
            else {
                srs.Save();
            }
        }

        private void saveAsButton_Click(object sender, EventArgs e) {
            SaveFileDialog d = new SaveFileDialog();
            d.Filter = "SRS (*.srs)|*.srs|XML (*.xml)|*.xml";
            if (d.ShowDialog() == DialogResult.OK) {
                srs.CloseFileStream();
                // FilterIndex is 1-based, so 2 is the XML entry and any other choice saves as SRS;
                // FileMode.Create truncates an existing file.
                srs.Save(d.FilterIndex == 2 ? FileType.XML : FileType.SRS, new FileStream(d.FileName, FileMode.Create));
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            // Releases the deck's file stream when the window closes.
            srs.CloseFileStream();
            base.OnFormClosed(e);
        }
        #endregion
    }
}
