/*
 * Holds the pattern data as parallel arrays of 23 slots, one slot per list entry, which the window
 * reads from and writes to XML.
 */
namespace VelneRen
{
    public class SystemFile
    {
       
        public string version;
       
        public string[] content = new string[23];

        public  string[] listData=new string[23];
        public  string[] ex=new string[23];
        public string[][] tabData = new string[23][];//タブでの説明を格納

        public SystemFile()
        {
            version="None";
        }

    }
}
