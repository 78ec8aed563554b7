// Stand-in for the ESPRIT API: the technology-page provider of ESPRIT.Utechno, which passes the user's edits on and takes the add-in's changes.
using System.Collections.Generic;
using Esprit;
using EspritConstants;
using EspritTechnology;

namespace ESPRIT.Utechno
{
    public delegate void ModifyEventHandler(int clCode, bool byUser, espTechEditType techEditType);

    public class Provider
    {
        public Provider(ref ITechnology technology, ref Document document, bool showPage, espTechEditType techEditType)
        {
            if (technology is Technology page)
            {
                page.UserModified += clCode => OnModify?.Invoke(clCode, true, techEditType);
            }
        }

        public event ModifyEventHandler OnModify;

        /// <summary>
        /// The CL codes whose values the add-in changed, in order: the host refreshes the page with them.
        /// </summary>
        public List<int> Modified { get; } = new List<int>();

        public void DoModify(int clCode)
        {
            Modified.Add(clCode);
        }
    }
}
