/*
 * Windows form that hosts the AxNS3420 control, anchored to fill the window, with two buttons at
 * the lower right. The constructor builds the controls and then gives the control its license and
 * database path. It captions the buttons from language lookups.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Vulcan;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Language;

namespace Vo.Library {
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class NS3420Win : System.Windows.Forms.Form
{
    public AxNS3420Lib.AxNS3420 oNS;
    public System.Windows.Forms.Button button1;
    public System.Windows.Forms.Button button2;
    private System.ComponentModel.IContainer components;

    public NS3420Win(string cPath)
    {
        //
        // Required for Windows Form Designer support
        //
        InitializeComponent();

        // License and Database are set after InitializeComponent, which creates oNS; setting them
        // earlier would dereference a null field.
        oNS.License             = "NS3420_LICENSE_KEY";
        oNS.Database            = AsString(cPath);

        // Button captions come from the language keys, not from the designer.
        button1.Text = Language.GetLang("LANG_OK");
        button2.Text = Language.GetLang("LANG_CANCEL");
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] {  })]
        void InitializeComponent(params __Usual[] a)
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NS3420Win));
      this.oNS = new AxNS3420Lib.AxNS3420();
      this.button1 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.oNS)).BeginInit();
      this.SuspendLayout();
      // 
      // oNS
      // 
      this.oNS.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
      this.oNS.Enabled = true;
      this.oNS.Location = new System.Drawing.Point(0, 0);
      this.oNS.Name = "oNS";
      this.oNS.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("oNS.OcxState")));
      this.oNS.Size = new System.Drawing.Size(500, 459);
      this.oNS.TabIndex = 0;
      // 
      // button1
      // 
      this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.button1.Location = new System.Drawing.Point(305, 465);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(80, 20);
      this.button1.TabIndex = 1;
      this.button1.UseVisualStyleBackColor = true;
      // 
      // button2
      // 
      this.button2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
      this.button2.Location = new System.Drawing.Point(395, 465);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(80, 20);
      this.button2.TabIndex = 2;
      this.button2.UseVisualStyleBackColor = true;
      // 
      // NS3420Win
      // 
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

    #endregion
}

}
