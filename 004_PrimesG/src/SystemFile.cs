/*
 * Holds program settings as public fields with no logic of its own; the constructor sets the
 * defaults, including white background and black foreground channels.
 */
namespace PrimesG
{
    public class SystemFile
    {
        public string DorvaliaPass;
        public bool NomiyakoPack;
        public string InCode;
        public string OutCode;
        public bool Ruby_UTF8N;
        public bool MaxWinow;
        public float FontSize;
        public int timer;
        public bool Memo;
        /// <summary>
        /// Color channels are kept as decimal text rather than numbers, so any reader must parse
        /// each one before using it as a color component.
        /// </summary>
        public string backcolorR;
        public string backcolorG;
        public string backcolorB;
        public string forecolorR;
        public string forecolorG;
        public string forecolorB;
        public SystemFile()
        {
            // The timer default is 5000.
            timer = 5000;
            MaxWinow = false;
            InCode = "";
            OutCode = "";
            DorvaliaPass = "";
            NomiyakoPack = false;
            Ruby_UTF8N = true;
            FontSize = 9;
            Memo = false;
            backcolorR = "255";
            backcolorG = "255";
            backcolorB = "255";
            forecolorR = "0";
            forecolorG = "0";
            forecolorB = "0";
        }
    }
}
