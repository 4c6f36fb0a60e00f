/*
 * Folder in the classification tree that holds two counts, components and components with files,
 * which are set from outside. It shows them as strings and picks the tree icon from them. Both
 * counts start at 0 and have no getters, so they can only be read through the Str properties and
 * TreeImageIndex.
 */
using Vulcan;
using VulcanRTFuncs;
using Library;
using Vo = Vulcan.VO;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
    public class TdbCompOrSysClassificationFolder : TdbGroupByFolder
    {
        public TdbCompOrSysClassificationFolder(int nId, string cName, Project oProject) : base(nId, cName, oProject)
        {
        }




  
        protected int nNoComponents;
        
        protected int nNoComponetsWithFiles;
        public virtual int NoComponentsWithFiles
        {
            set
            {

                nNoComponetsWithFiles = value;


            }
        }

        public virtual int NoComponents
        {
            set
            {
                nNoComponents = value;
            }
        }

        public override string NoComponentsStr   
        {
            get
            {
                // AsString formats the count as it is set, so the string is "0" until a setter is
                // called.
                return AsString(nNoComponents);
            }

        }
        
        public override string NoComponentsWithFilesStr
        {
            get
            {
                return AsString(nNoComponetsWithFiles);
            }

        }

        public override int TreeImageIndex
        {
            get
            {
                // For example, 5 components with 5 with files gives 4, 5 with 2 gives 3, and any
                // count with 0 with files gives 2.
                if (nNoComponetsWithFiles > 0)
                {
                    if (nNoComponents == nNoComponetsWithFiles)
                    {
                        return 4;
                    }
                    else
                    {
                        return 3;
                    }
               }
                
                else
                {
                    return 2;
                }


              
        
            }
        }













    }
}
