using System;
using System.Collections.Generic;

using System.Windows.Forms;
using NetWiCoDisplay.Properties;
using NetWiCoLib;

namespace NetWiCoDisplay
{
    partial class Display
    {
        private IniReader iniReader;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Display));
            this.tlpOutput = new System.Windows.Forms.TableLayoutPanel();
            this.displayIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsDisplay = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiClose = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsDisplay.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpOutput
            // 
            this.tlpOutput.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tlpOutput.ColumnCount = 5;
            this.tlpOutput.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOutput.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOutput.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOutput.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOutput.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpOutput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpOutput.Location = new System.Drawing.Point(0, 0);
            this.tlpOutput.Name = "tlpOutput";
            this.tlpOutput.RowCount = 1;
            this.tlpOutput.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpOutput.Size = new System.Drawing.Size(744, 78);
            this.tlpOutput.TabIndex = 0;
            // 
            // displayIcon
            // 
            this.displayIcon.ContextMenuStrip = this.cmsDisplay;
            this.displayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("displayIcon.Icon")));
            this.displayIcon.Text = "Váha";
            this.displayIcon.Visible = true;
            this.displayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.displayIcon_MouseDoubleClick);
            // 
            // cmsDisplay
            // 
            this.cmsDisplay.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiClose});
            this.cmsDisplay.Name = "cmsDisplay";
            this.cmsDisplay.ShowCheckMargin = true;
            this.cmsDisplay.Size = new System.Drawing.Size(169, 26);
            // 
            // tsmiClose
            // 
            this.tsmiClose.Name = "tsmiClose";
            this.tsmiClose.Size = new System.Drawing.Size(168, 22);
            this.tsmiClose.Text = "Zavřít displej";
            // 
            // Display
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(744, 78);
            this.ContextMenuStrip = this.cmsDisplay;
            this.Controls.Add(this.tlpOutput);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Display";
            this.ShowInTaskbar = false;
            this.Text = "Váha";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.Display_Deactivate);
            this.Load += new System.EventHandler(this.Display_Load);
            this.Activated += new System.EventHandler(this.Display_Activated);
            this.Move += new System.EventHandler(this.Display_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Display_FormClosing);
            this.cmsDisplay.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanel tlpOutput;
        private NotifyIcon displayIcon;
        private ContextMenuStrip cmsDisplay;
        private ToolStripMenuItem tsmiClose;
    }
}
