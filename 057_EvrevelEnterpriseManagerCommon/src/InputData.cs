using System.Collections.Generic;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// One item of a project's input list: a file, a database model, a PDMS site or the
    /// post-processing step, with its processing state.
    /// </summary>
    public class InputData
    {
        public enum ProcessState
        {
            WAITING,
            PROCESSING,
            COMPLETE,
            Complete = COMPLETE,
            ERROR,
            POSTPROCESS_ING,
            POSTPROCESS_COMPLETED,
            PROCESS_ERROR
        }

        /// <summary>Display text of each ProcessState, by its value.</summary>
        public static readonly string[] ProcessStateString =
        {
            "Waiting", "Processing", "Complete", "Error", "Post-processing", "Post-processing completed", "Processing error"
        };

        private readonly List<InputData> children = new List<InputData>();

        public InputData(string path, InputDataType type)
        {
            Path = path;
            Type = type;
            State = ProcessState.WAITING;
            Description = ProcessStateString[(int)State];
            Process = true;
        }

        public string Path { get; set; }
        public InputDataType Type { get; set; }
        public ProcessState State { get; set; }
        public string Description { get; set; }
        public int Warnings { get; set; }
        /// <summary>False leaves the item out when a PDMS project is split.</summary>
        public bool Process { get; set; }
        public List<InputData> Children { get { return children; } }

        public bool IsFile { get { return Type == InputDataType.File; } }
        public bool IsPdmsSite { get { return Type == InputDataType.PdmsSite; } }
    }
}
