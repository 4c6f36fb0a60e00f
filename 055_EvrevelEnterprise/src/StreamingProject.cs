/*
 * Project with streaming details: area, file name, GUID, version, project type, settable Threshold
 * and an IsActive flag.
 */
using System;

namespace Evrevel.Enterprise
{
	public interface StreamingProject : Project
	{
		string Area { get; }

		string FileName { get; }

		string GUID { get; }

		int Version { get;	}

		int ProjectType { get; }

		float Threshold { get; set; }

		bool IsActive { get; }
	}
}
