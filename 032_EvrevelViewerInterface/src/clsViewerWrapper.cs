/*
 * Wraps a late-bound model object (CurModel) to get an IFC model's 3D viewer file. A server query
 * checks for or produces a numbered conversion, a local cache path is built from the model's name,
 * instance id and creation time, and the file is then fetched into that path. The public fields
 * ConversionModelName, ConversionFolderName and ConversionSucess carry state between calls and are
 * read by subscribers when the finished events fire. CurModel must be set first, and a check or
 * generate call must fill ConversionModelName before a download uses it. Only the database
 * conversion runs on a background thread; the generate and download calls block and raise their
 * events before returning.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace EvrevelViewerInterface
{
	public class clsViewerWrapper
	{
	    /// <summary>
	    /// Sent to the server as the integer value of query argument 1 before conversion; for
	    /// example, All is passed as 2.
	    /// </summary>
	    public enum WireFrame
		{
			None=0,
			SpacesOnly=1,
			All=2
		}
		/// <summary>
		/// What CheckconvertionExistsOnServer found: the local copy is ready to show (0), the server
		/// holds a conversion to download (1), or the server has none and it must be generated (2).
		/// </summary>
		public enum SCRIPT_RESULT
		{
			MODEL_READY=0,
			MODEL_EXIST=1,
			NEED_REGERATION=2
		}
		/// <summary>
		/// Full local path of the .omc file for the current conversion. An empty string after a
		/// download tells event subscribers there is no file.
		/// </summary>
		public string ConversionModelName="";
		public string ConversionFolderName="";
		/// <summary>
		/// Set by the server and local conversion routines and read by ConversionFinished
		/// subscribers; it keeps its last value when a call returns early.
		/// </summary>
		public bool ConversionSucess=false;
        BackgroundWorker Worker;
		/// <summary>
		/// Sets no wireframe and makes sure the per-user cache root under the application data
		/// folder exists, so later path building can create subfolders beneath it.
		/// </summary>
		public clsViewerWrapper()
		{
			GenerateWireFrame=clsViewerWrapper.WireFrame.None;
			MSourcepath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)+"\\EDM_Evrevel\\";
			if(!System.IO.Directory.Exists(MSourcepath))
				System.IO.Directory.CreateDirectory(MSourcepath);
		}
		/// <summary>
		/// Runs the server conversion on the calling thread and then raises
		/// Generate3DModelFinished. With no CurModel it shows a message and returns without raising
		/// the event. The path fields are cleared first so a subscriber never sees a stale path
		/// when conversion fails.
		/// </summary>
		public void Generate3DModelAsync(bool EnforceConversion=false)
		{
			try
			{
				if(CurModel==null)
				{
					Interaction.MsgBox("CurrentModel is Not set");
					return;
				}
				else
				{
					ConversionModelName="";
					ConversionFolderName="";
					ConvertIFCToViewerFormat();
				}
			    ConvertWorkServerCompleted();
			}
			catch(Exception ex)
			{
				// Exceptions thrown by event subscribers are also caught and written here.
				System.Diagnostics.Debug.WriteLine("Error in Generate3DModelAysnc "+ex.Message);
			}
		}
		public object CurModel=null;
        void OnWorkServer(object sender, DoWorkEventArgs e)
        {
            ConvertIFCToViewerFormat();
        }
		string MSourcepath;
		/// <summary>
		/// Asks the server to convert the model. On success it derives the local file and folder
		/// names from the version number the server returns in cell (0,0); on failure
		/// ConversionSucess ends false.
		/// </summary>
		void ConvertIFCToViewerFormat()
		{
			try
			{
				// Assumed true up front; each failing path below resets it, and only the success
				// path returns with it still true.
				ConversionSucess=true;
				soltaDex.EDMIVBLib.tagSdaiSelect Rule=new soltaDex.EDMIVBLib.tagSdaiSelect();
				Rule.Type=0;
				Rule.Value.intVal=(int)GenerateWireFrame;
				{
					var withBlock=CurModel;
					// The rule is passed by reference, so if the late call writes it back, the
					// changed value is copied into Rule.
					object[] Args={1,Rule};
					bool[] arg_ByRef_Args={false,true};
					NewLateBinding.LateCall(withBlock,null,"SetQueryArgument",Args,null,null,arg_ByRef_Args,true);
					if(arg_ByRef_Args[1])
						Rule=(soltaDex.EDMIVBLib.tagSdaiSelect)Conversions.ChangeType(RuntimeHelpers.GetObjectValue(Args[1]),typeof(soltaDex.EDMIVBLib.tagSdaiSelect));
				}
				soltaDex.edmiCOM.QueryResult ResultTbl;
				{
					var withBlock=CurModel;
					ResultTbl=(soltaDex.edmiCOM.QueryResult)NewLateBinding.LateGet(withBlock,null,"ExecuteQuery",new object[]{"IFC3DViewerFunctions","ConvertIfcGeomToViewerFormat"},null,null,null);
				}
				// A null result table or a server error both fall through to the failure lines
				// after this block.
				if(ResultTbl!=null)
				{
				    if (ResultTbl.GetLastError!=0)
				        Interaction.MsgBox("Evrevel Enterprise Manager Serverside conversion failed.\r\n"+ResultTbl.GetLastErrorText);
				    else
				    {
				        soltaDex.EDMIVBLib.tagSdaiSelect c=ResultTbl.Cell(0,0);
				        int stat=(int)c.Value.intVal;
				        string Datestr=Conversions.ToString(Operators.AddObject(Operators.AddObject(NewLateBinding.LateGet(NewLateBinding.LateGet(NewLateBinding.LateGet(CurModel,null,"ModelObject",new object[]{},null,null,null),null,"CreatedDate",new object[]{},null,null,null),null,"ToShortDateString",new object[]{},null,null,null),"_"),NewLateBinding.LateGet(NewLateBinding.LateGet(NewLateBinding.LateGet(CurModel,null,"ModelObject",new object[]{},null,null,null),null,"CreatedDate",new object[]{},null,null,null),null,"ToShortTimeString",new object[]{},null,null,null)));
				        // Must stay identical to the path building in
				        // CheckconvertionExistsOnServer, or the two methods look in different
				        // folders. Colons are removed from the time, so 14:30 becomes 1430 in the
				        // folder name.
				        string DateFlat=Conversions.ToString(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(MSourcepath,NewLateBinding.LateGet(CurModel,null,"Model",new object[]{},null,null,null)),"_"),NewLateBinding.LateGet(CurModel,null,"ModelInstanceId",new object[]{},null,null,null).ToString()),"_"),Datestr.Replace(":","")));
				        if (!System.IO.Directory.Exists(DateFlat))
				        {
				            System.IO.Directory.CreateDirectory(DateFlat);
				        }
				        // With a server version of 3 this gives ...\conversion_v_3.omc and the
				        // folder ...\conversion_v_3.
				        ConversionModelName=(DateFlat+"\\conversion_v_"+stat.ToString().Trim()+".omc");
				        ConversionFolderName=(DateFlat+"\\conversion_v_"+stat.ToString().Trim());
				        return;
				    }
				}
				System.Diagnostics.Debug.WriteLine(Microsoft.VisualBasic.Information.Err().Description);
				ConversionSucess=false;
			}
			catch(Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				ConversionSucess=false;
			}
		}
        void OnWorkServerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConvertWorkServerCompleted();
        }
		public delegate void Generate3DModelFinishedEventHandler(object Self);
		public event Generate3DModelFinishedEventHandler Generate3DModelFinished;
		void ConvertWorkServerCompleted()
		{
		    // The delegate is copied to a local first, so a handler removed on another thread
		    // between the null check and the call cannot cause a null invocation.
		    Generate3DModelFinishedEventHandler generate3DModelFinishedEvent=Generate3DModelFinished;
		    if (generate3DModelFinishedEvent!=null)
		        generate3DModelFinishedEvent(this);
		}
		public delegate void Download3DModelFinishedEventHandler(object Self);
		public event Download3DModelFinishedEventHandler Download3DModelFinished;
		/// <summary>
		/// Fetches the file at ConversionModelName on the calling thread and then raises
		/// Download3DModelFinished. It returns false on every path, so callers learn the outcome
		/// from ConversionModelName in the event handler. With no CurModel, no event is raised.
		/// </summary>
		public bool Download3DModelAsync(string FileName)
		{
		    const bool result = false;
			if(CurModel==null)
			{
			    Interaction.MsgBox("CurrentModel is Not set");
				return result;
			}
			DownloadOMCFile();
		    DownloadCompleted();
		    return result;
		}
		void OnWorkDownload(object sender, DoWorkEventArgs e)
		{
		    DownloadOMCFile();
		}
		/// <summary>
		/// Maps ConversionModelName as the target of the server's archive file and runs the
		/// download query. On any reported failure it deletes the partial local file and clears
		/// ConversionModelName.
		/// </summary>
		void DownloadOMCFile()
		{
			try
			{
				// The first element is passed by reference, so the path the server leaves in it
				// replaces ConversionModelName.
				object[] arg_ByRef_Args=new object[]{ConversionModelName,"GetArchiveFile",false};
				bool[] arg_ByRef_Args2={true,false,false};
				NewLateBinding.LateCall(CurModel,null,"SetFileMapping",arg_ByRef_Args,null,null,arg_ByRef_Args2,true);
				if(arg_ByRef_Args2[0])
					ConversionModelName=(string)Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arg_ByRef_Args[0]),typeof(string));
				soltaDex.edmiCOM.QueryResult ResultTbl;
				{
					var withBlock=CurModel;
					ResultTbl=(soltaDex.edmiCOM.QueryResult)NewLateBinding.LateGet(withBlock,null,"ExecuteQuery",new object[]{"IFC3DViewerFunctions","GetEvrevelOMCFile"},null,null,null);
				}
			    // A returned row holds a status, and a nonzero status means the server has no
			    // conversion. With no rows, a nonzero error code or any error text counts as
			    // failure.
			    if (ResultTbl.NumberOfRows > 0)
					{
						soltaDex.EDMIVBLib.tagSdaiSelect c=ResultTbl.Cell(0,0);
						int Stat=(int)c.Value.intVal;
						if(Stat!=0)
						{
							Interaction.MsgBox("Failed to download 3D model: Conversion DoesNot Exists On Server",MsgBoxStyle.Exclamation);
							if(File.Exists(ConversionModelName))
								File.Delete(ConversionModelName);
							ConversionModelName="";
						}
					}
			    else if ((ResultTbl.GetLastError!=0)|(Operators.CompareString(ResultTbl.GetLastErrorText,"",false)!=0))
			    {
			        Interaction.MsgBox("Failed to download 3D model: "+ResultTbl.GetLastErrorText);
			        if(File.Exists(ConversionModelName))
			            File.Delete(ConversionModelName);
			        ConversionModelName="";
			    }
			}
			catch(Exception ex)
			{
				// Any exception, including a null query result at the row count check, also clears
				// the path.
				System.Diagnostics.Debug.WriteLine(ex.Message);
				ConversionModelName="";
			}
		}
        void OnWorkDownloadCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DownloadCompleted();
        }
		void DownloadCompleted()
		{
			Download3DModelFinishedEventHandler download3DModelFinishedEvent=Download3DModelFinished;
			if(download3DModelFinishedEvent!=null)
				download3DModelFinishedEvent(this);
		}
		public delegate void ConversionFinishedEventHandler(bool Status);
		public event ConversionFinishedEventHandler ConversionFinished;
		/// <summary>
		/// Starts a fresh BackgroundWorker for each call and returns false at once; the outcome
		/// arrives later through ConversionFinished. The four arguments are packed as strings in
		/// the fixed order folder, file name, model id, repository, and OnWorkLocal reads them by
		/// index.
		/// </summary>
		public bool ConvertModelFromDatabaseAsync(string conversionFolderName,string FileName,int ModelId,string RepositoryName)
		{
		    const bool result = false;
		    BackgroundWorker oWorkLocal = new BackgroundWorker();
			oWorkLocal.DoWork+=OnWorkLocal; 
			oWorkLocal.RunWorkerCompleted += OnWorkLocalCompleted;
			oWorkLocal.RunWorkerAsync(new[] { conversionFolderName, FileName, Conversions.ToString(ModelId), RepositoryName });
		    return result;
		}
        /// <summary>
        /// Runs when the worker ends. An unhandled worker error is only logged and no
        /// ConversionFinished event is raised; otherwise the event reports the current
        /// ConversionSucess.
        /// </summary>
        void OnWorkLocalCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error!=null)
                System.Diagnostics.Debug.WriteLine("Local Conversion Failed  "+e.Error.Message);
            else
            {
                ConversionFinishedEventHandler conversionFinishedEvent=ConversionFinished;
                if (conversionFinishedEvent!=null)
                    conversionFinishedEvent(ConversionSucess);
            }
        }
		// The developer key below should correspond to the
		// developer of the application.
		const string DeveloperName="Example Developer Ltd";
		const string ManagerDeveloperKey="YOUR_DEVELOPER_KEY";
		/// <summary>
		/// Converts a model straight from the database into the target file and folder through the
		/// manager library. The developer key is set on the manager before the source and target
		/// are created.
		/// </summary>
		void OnWorkLocal(object sender, DoWorkEventArgs e)
		{
			try
			{
				string[] arg=(string[])e.Argument;
				// Any other length logs a message and leaves ConversionSucess at whatever value it
				// had before.
				if(arg.Length==4)
				{
					Evrevel.Enterprise.Manager.EnterpriseManager Manager=new Evrevel.Enterprise.Manager.EnterpriseManager();
					Manager.SetDeveloperKey(DeveloperName,ManagerDeveloperKey);
					Evrevel.Enterprise.Manager.EdmiDatabaseConfiguration conf=new Evrevel.Enterprise.Manager.EdmiDatabaseConfiguration();
					conf.CollectionId=0;
					conf.DatabaseIsOpen=true;
					conf.DatabaseName="AnyName";
					conf.ModelId=Conversions.ToInteger(arg[2]);
					conf.DatabaseRepository=arg[3];
					Evrevel.Enterprise.Manager.Source source=Manager.NewSource("",conf);
					source.UseEvrevelTextures=false;
					source.TexturesURL="";
					System.Diagnostics.Debug.WriteLine("Before conversion");
					Evrevel.Enterprise.Manager.Target target=Manager.NewTarget(arg[1],arg[0]);

					Evrevel.Enterprise.Manager.Result conversionResult=Manager.Convert(source,target);
					if(conversionResult!=Evrevel.Enterprise.Manager.Result.resOK)
					{
						ConversionSucess=false;
						return ;
					}
					ConversionSucess=true;
				}
				else
					System.Diagnostics.Debug.WriteLine("Wrong Arguments");
			}
			catch(Exception ex)
			{
				System.Diagnostics.Debug.WriteLine(ex.Message);
				ConversionSucess=false;
			}
		}
		/// <summary>
		/// Read when the server conversion builds its query argument; the constructor sets None.
		/// </summary>
		public clsViewerWrapper.WireFrame GenerateWireFrame;
		/// <summary>
		/// Returns the SCRIPT_RESULT values as an int, plus -1 when CurModel is missing or anything
		/// throws. A server status of 0 means no conversion exists and gives 2. Any other status is
		/// a version number used to set both path fields.
		/// </summary>
		public int CheckconvertionExistsOnServer()
		{
		    int result;
			try
			{
				if(CurModel==null)
				{
					Interaction.MsgBox("CurrentModel is Not set");
                    result = -1;
                    return result;
				}
				soltaDex.edmiCOM.QueryResult ResultTbl=(soltaDex.edmiCOM.QueryResult)NewLateBinding.LateGet(CurModel,null,"ExecuteQuery",new object[] { "IFC3DViewerFunctions","CheckConversionExists" },null,null,null);
				soltaDex.EDMIVBLib.tagSdaiSelect c=ResultTbl.Cell(0,0);
				int Stat=(int)c.Value.intVal;
				if(Stat==0)
				{
					result=2;
                    return result;
				}
				string Datestr=Conversions.ToString(Operators.AddObject(Operators.AddObject(NewLateBinding.LateGet(NewLateBinding.LateGet(NewLateBinding.LateGet(CurModel,null,"ModelObject",new object[]{},null,null,null),null,"CreatedDate",new object[]{},null,null,null),null,"ToShortDateString",new object[]{},null,null,null),"_"),NewLateBinding.LateGet(NewLateBinding.LateGet(NewLateBinding.LateGet(CurModel,null,"ModelObject",new object[]{},null,null,null),null,"CreatedDate",new object[]{},null,null,null),null,"ToShortTimeString",new object[]{},null,null,null)));
				string DateFlat=Conversions.ToString(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(Operators.AddObject(MSourcepath,NewLateBinding.LateGet(CurModel,null,"Model",new object[]{},null,null,null)),"_"),NewLateBinding.LateGet(CurModel,null,"ModelInstanceId",new object[]{},null,null,null).ToString()),"_"),Datestr.Replace(":","")));
				ConversionModelName=(DateFlat+"\\conversion_v_"+Stat.ToString().Trim()+".omc");
				ConversionFolderName=(DateFlat+"\\conversion_v_"+Stat.ToString().Trim());
				// A cached file counts as ready only when it is larger than 10 bytes. For example,
				// version 5 with a 4-byte file gives 1, so the file is downloaded again. A missing
				// folder is created so the download has somewhere to write.
				if(Directory.Exists(DateFlat))
				{
					if(File.Exists(ConversionModelName))
					{
						FileInfo fInfo=new FileInfo(ConversionModelName);
						if(fInfo.Length > 10)
						{
							result=0;
							return result;
						}
					}
				}
				else
					Directory.CreateDirectory(DateFlat);
				result=1;
			}
			catch(Exception ex)
			{
                Interaction.MsgBox("CheckconvertionExistsOnServer Failed" + ex.Message);
                result = -1;
            }
		    return result;
		}
    }
}
