/*
 * Windows Forms dialog that hosts the NS3420 ActiveX control above two buttons captioned OK and
 * Cancel from the language table. The constructor points the control at the database path passed
 * in.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VulcanRTFuncs;

public class NS3420Win : System.Windows.Forms.Form
{
	#region Fields
	public AxNS3420Lib.AxNS3420 oNS;
	public System.Windows.Forms.Button button1;
	public System.Windows.Forms.Button button2;
	private System.ComponentModel.IContainer components;
	#endregion

	// *******************************
	// *** CONSTRUCTORS

	public NS3420Win(string cPath)
	{
		// Creates the controls, so it must run before the license, database and captions are set.
		this.InitializeComponent();
		this.oNS.License = "YOUR_NS3420_LICENSE_KEY";
		this.oNS.Database = Functions.AsString(cPath);
		this.button1.Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_OK");
		this.button2.Text = Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL");
	}

	// *******************************
	// *** METHODS

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Control state is restored from the form's resources between BeginInit and EndInit.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NS3420Win));
		this.oNS = new AxNS3420Lib.AxNS3420();
		this.button1 = new System.Windows.Forms.Button();
		this.button2 = new System.Windows.Forms.Button();
		((System.ComponentModel.ISupportInitialize)(this.oNS)).BeginInit();
		this.SuspendLayout();
		this.oNS.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this.oNS.Enabled = true;
		this.oNS.Location = new System.Drawing.Point(0, 0);
		this.oNS.Name = "oNS";
		this.oNS.OcxState = (System.Windows.Forms.AxHost.State)(resources.GetObject("oNS.OcxState"));
		this.oNS.Size = new System.Drawing.Size(500, 459);
		this.oNS.TabIndex = 0;
		this.button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.button1.Location = new System.Drawing.Point(305, 465);
		this.button1.Name = "button1";
		this.button1.Size = new System.Drawing.Size(80, 20);
		this.button1.TabIndex = 1;
		this.button1.UseVisualStyleBackColor = true;
		this.button2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.button2.Location = new System.Drawing.Point(395, 465);
		this.button2.Name = "button2";
		this.button2.Size = new System.Drawing.Size(80, 20);
		this.button2.TabIndex = 2;
		this.button2.UseVisualStyleBackColor = true;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(500, 500);
		this.Controls.Add(this.button2);
		this.Controls.Add(this.button1);
		this.Controls.Add(this.oNS);
		this.Name = "NS3420Win";
		this.Text = "NS3420";
		((System.ComponentModel.ISupportInitialize)(this.oNS)).EndInit();
		this.ResumeLayout(false);
	}
}
