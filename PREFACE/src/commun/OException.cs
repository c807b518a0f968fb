using System;

namespace commun
{
    /// <summary>
    /// Exception levée par les traitements de l'application
    /// </summary>
    public class OException : Exception
    {
        public OException(string sMessage) : base(sMessage)
        {
        }

        public OException(string sMessage, Exception oInner) : base(sMessage, oInner)
        {
        }
    }
}
