/*
 * Collects the input path and conversion options that Converter.SetProjectData later copies into
 * the project. The input path and the OMC file name are kept in the given long form and also
 * converted to Windows short (8.3) form with GetShortPathName. When that call returns 0, the given
 * text is used unchanged, and the short forms are what Path and OMCFilename return. Section tasks
 * are appended to a list that callers can also reach directly through SectionTasks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager
{
	public class Source
	{
		private string path;
		private string longPath;

		private string omcFilename              = "";
		private string longOmcFilename			= "";
		private bool useEvrevelTextures			= false;
		private string texturesURL				= "";
		private bool storeMapping				= false;
		private bool exportOMXFile				= true;
		/// <summary>
		/// int.MaxValue means effectively no triangle cap until set.
		/// </summary>
		private int trianglesLimit				= int.MaxValue;
		private Wireframe useWireframe			= Wireframe.SpacesOnly;
		private bool exportWireframeForFailed	= false;
		private List<SectionTask> sectionTasks	= new List<SectionTask>();
		public bool FulLog                          = false;

		[DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern uint GetShortPathName(
			[MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder
			lpszShortPath,
			uint cchBuffer);

		public List<SectionTask> SectionTasks { get { return this.sectionTasks; } }
		public string Path { get { return this.path; } }
		public string LongPath { get { return this.longPath; } }
		public string OMCFilename
		{
			get { return this.omcFilename; }
			set
			{
				// Assigning an empty string changes nothing, so OMCFilename keeps its earlier
				// value; the default empty value means no OMC export.
				if (value.Length > 0)
				{
					try
					{
						// An empty file is created first because GetShortPathName resolves only
						// existing paths; any creation error is swallowed, leaving the long name
						// as the fallback.
						if(!File.Exists(value))
						{
							using(FileStream fs = File.Create(value))
							{
								fs.Close();
							}
						}
					}
					catch(Exception)
					{}

					this.longOmcFilename = value;
					StringBuilder shortPathNameBuffer = new StringBuilder(1024);
					if (Source.GetShortPathName(value, shortPathNameBuffer, (uint)shortPathNameBuffer.Capacity) > 0)
					{
						this.omcFilename = shortPathNameBuffer.ToString();
					}
					else
					{
						this.omcFilename = value;
					}					
				}
			}
		}
		public string LongOMCFilename { get { return this.longOmcFilename;} set {this.longOmcFilename = value; } }
		public bool UseEvrevelTextures { get { return this.useEvrevelTextures; } set { this.useEvrevelTextures = value; } }
		public string TexturesURL { get { return this.texturesURL; } set { this.texturesURL = value; } }
		public bool ExportOMXFile { get { return this.exportOMXFile; } set { this.exportOMXFile = value; } }
		public Wireframe GenerateWireframe { get { return this.useWireframe; } set { this.useWireframe = value; } }
		public bool StoreMapping { get { return this.storeMapping; } set {this.storeMapping = value;} }
		public int TrianglesLimit { get { return this.trianglesLimit; } set {this.trianglesLimit = value;} }
		public bool ExportWireframeForFailed { get { return this.exportWireframeForFailed; } set {this.exportWireframeForFailed = value;} }

		public void AddSectionTask(string GlobalId, string name, string assignTo, List<string> targets, List<float> planePoint, List<float> planeNormal)
		{
			SectionTask sectionTask = new SectionTask(GlobalId, name, assignTo, targets, planePoint, planeNormal);
			this.sectionTasks.Add(sectionTask);
		}

		/// <summary>
		/// Internal, so instances come from EnterpriseManager.NewSource or a DatabaseConfiguration.
		/// </summary>
		internal Source(string path)
		{
			this.longPath = path;

			StringBuilder shortPathNameBuffer = new StringBuilder(1024);
			if (GetShortPathName(path, shortPathNameBuffer, (uint)shortPathNameBuffer.Capacity) > 0)
			{
				this.path = shortPathNameBuffer.ToString();
			}
			else
			{
				this.path = path;
			}
		}

		/// <summary>
		/// Virtual so DatabaseSource can return its own converter type.
		/// </summary>
		internal virtual Converter CreateConverter(Target target)
		{
			return new Converter(this, target);
		}
	}
}
