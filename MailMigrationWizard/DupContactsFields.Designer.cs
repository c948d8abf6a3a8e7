namespace MailMigrationWizard
{
    using System.Windows.Forms;

    public partial class DupContactsFields
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblFields = new System.Windows.Forms.Label();
            this.chkBoxFullName = new System.Windows.Forms.CheckBox();
            this.chkBoxMailAddr = new System.Windows.Forms.CheckBox();
            this.chkBoxMobileNo = new System.Windows.Forms.CheckBox();
            this.chkBoxJobTitle = new System.Windows.Forms.CheckBox();
            this.chkBusinessAddr = new System.Windows.Forms.CheckBox();
            this.chkBoxHomePhNo = new System.Windows.Forms.CheckBox();
            this.chkBoxLocation = new System.Windows.Forms.CheckBox();
            this.chkBoxCategories = new System.Windows.Forms.CheckBox();
            this.chkBoxCompany = new System.Windows.Forms.CheckBox();
            this.chkBoxBirthDay = new System.Windows.Forms.CheckBox();
            this.chkBoxBussinessFaxNo = new System.Windows.Forms.CheckBox();
            this.chkBoxBussinessPhNo = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFields
            // 
            this.lblFields.AutoSize = true;
            this.lblFields.Location = new System.Drawing.Point(12, 12);
            this.lblFields.Name = "lblFields";
            this.lblFields.Text = "Contacts are duplicates when all the chosen fields are equal:";
            // 
            // chkBoxFullName
            // 
            this.chkBoxFullName.AutoSize = true;
            this.chkBoxFullName.Checked = true;
            this.chkBoxFullName.Location = new System.Drawing.Point(15, 40);
            this.chkBoxFullName.Name = "chkBoxFullName";
            this.chkBoxFullName.Tag = "FullName";
            this.chkBoxFullName.Text = "Full name";
            // 
            // chkBoxMailAddr
            // 
            this.chkBoxMailAddr.AutoSize = true;
            this.chkBoxMailAddr.Checked = true;
            this.chkBoxMailAddr.Location = new System.Drawing.Point(165, 40);
            this.chkBoxMailAddr.Name = "chkBoxMailAddr";
            this.chkBoxMailAddr.Tag = "Email1Address";
            this.chkBoxMailAddr.Text = "E-mail address";
            // 
            // chkBoxMobileNo
            // 
            this.chkBoxMobileNo.AutoSize = true;
            this.chkBoxMobileNo.Checked = true;
            this.chkBoxMobileNo.Location = new System.Drawing.Point(315, 40);
            this.chkBoxMobileNo.Name = "chkBoxMobileNo";
            this.chkBoxMobileNo.Tag = "MobileTelephoneNumber";
            this.chkBoxMobileNo.Text = "Mobile phone";
            // 
            // chkBoxJobTitle
            // 
            this.chkBoxJobTitle.AutoSize = true;
            this.chkBoxJobTitle.Location = new System.Drawing.Point(15, 68);
            this.chkBoxJobTitle.Name = "chkBoxJobTitle";
            this.chkBoxJobTitle.Tag = "JobTitle";
            this.chkBoxJobTitle.Text = "Job title";
            // 
            // chkBusinessAddr
            // 
            this.chkBusinessAddr.AutoSize = true;
            this.chkBusinessAddr.Location = new System.Drawing.Point(165, 68);
            this.chkBusinessAddr.Name = "chkBusinessAddr";
            this.chkBusinessAddr.Tag = "BusinessAddress";
            this.chkBusinessAddr.Text = "Business address";
            // 
            // chkBoxHomePhNo
            // 
            this.chkBoxHomePhNo.AutoSize = true;
            this.chkBoxHomePhNo.Location = new System.Drawing.Point(315, 68);
            this.chkBoxHomePhNo.Name = "chkBoxHomePhNo";
            this.chkBoxHomePhNo.Tag = "HomeTelephoneNumber";
            this.chkBoxHomePhNo.Text = "Home phone";
            // 
            // chkBoxLocation
            // 
            this.chkBoxLocation.AutoSize = true;
            this.chkBoxLocation.Location = new System.Drawing.Point(15, 96);
            this.chkBoxLocation.Name = "chkBoxLocation";
            this.chkBoxLocation.Tag = "Location";
            this.chkBoxLocation.Text = "Location";
            // 
            // chkBoxCategories
            // 
            this.chkBoxCategories.AutoSize = true;
            this.chkBoxCategories.Location = new System.Drawing.Point(165, 96);
            this.chkBoxCategories.Name = "chkBoxCategories";
            this.chkBoxCategories.Tag = "Categories";
            this.chkBoxCategories.Text = "Categories";
            // 
            // chkBoxCompany
            // 
            this.chkBoxCompany.AutoSize = true;
            this.chkBoxCompany.Location = new System.Drawing.Point(315, 96);
            this.chkBoxCompany.Name = "chkBoxCompany";
            this.chkBoxCompany.Tag = "CompanyName";
            this.chkBoxCompany.Text = "Company";
            // 
            // chkBoxBirthDay
            // 
            this.chkBoxBirthDay.AutoSize = true;
            this.chkBoxBirthDay.Location = new System.Drawing.Point(15, 124);
            this.chkBoxBirthDay.Name = "chkBoxBirthDay";
            this.chkBoxBirthDay.Tag = "Birthday";
            this.chkBoxBirthDay.Text = "Birthday";
            // 
            // chkBoxBussinessFaxNo
            // 
            this.chkBoxBussinessFaxNo.AutoSize = true;
            this.chkBoxBussinessFaxNo.Location = new System.Drawing.Point(165, 124);
            this.chkBoxBussinessFaxNo.Name = "chkBoxBussinessFaxNo";
            this.chkBoxBussinessFaxNo.Tag = "BusinessFaxNumber";
            this.chkBoxBussinessFaxNo.Text = "Business fax";
            // 
            // chkBoxBussinessPhNo
            // 
            this.chkBoxBussinessPhNo.AutoSize = true;
            this.chkBoxBussinessPhNo.Location = new System.Drawing.Point(315, 124);
            this.chkBoxBussinessPhNo.Name = "chkBoxBussinessPhNo";
            this.chkBoxBussinessPhNo.Tag = "BusinessTelephoneNumber";
            this.chkBoxBussinessPhNo.Text = "Business phone";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(265, 160);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(87, 28);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(358, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(87, 28);
            this.btnCancel.Text = "Cancel";
            // 
            // DupContactsFields
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(460, 200);
            this.Controls.Add(this.lblFields);
            this.Controls.Add(this.chkBoxFullName);
            this.Controls.Add(this.chkBoxMailAddr);
            this.Controls.Add(this.chkBoxMobileNo);
            this.Controls.Add(this.chkBoxJobTitle);
            this.Controls.Add(this.chkBusinessAddr);
            this.Controls.Add(this.chkBoxHomePhNo);
            this.Controls.Add(this.chkBoxLocation);
            this.Controls.Add(this.chkBoxCategories);
            this.Controls.Add(this.chkBoxCompany);
            this.Controls.Add(this.chkBoxBirthDay);
            this.Controls.Add(this.chkBoxBussinessFaxNo);
            this.Controls.Add(this.chkBoxBussinessPhNo);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DupContactsFields";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Duplicate Contact Fields";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label lblFields;
        public System.Windows.Forms.CheckBox chkBoxFullName;
        public System.Windows.Forms.CheckBox chkBoxMailAddr;
        public System.Windows.Forms.CheckBox chkBoxMobileNo;
        public System.Windows.Forms.CheckBox chkBoxJobTitle;
        public System.Windows.Forms.CheckBox chkBusinessAddr;
        public System.Windows.Forms.CheckBox chkBoxHomePhNo;
        public System.Windows.Forms.CheckBox chkBoxLocation;
        public System.Windows.Forms.CheckBox chkBoxCategories;
        public System.Windows.Forms.CheckBox chkBoxCompany;
        public System.Windows.Forms.CheckBox chkBoxBirthDay;
        public System.Windows.Forms.CheckBox chkBoxBussinessFaxNo;
        public System.Windows.Forms.CheckBox chkBoxBussinessPhNo;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
