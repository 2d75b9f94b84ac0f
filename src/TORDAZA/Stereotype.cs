/*
 * Declares two property attributes: a marker attribute with no data, and one carrying optional
 * header and footer strings that default to empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TORDAZA{
    public class ReadOnlyAttribute : PropertyAttribute
    {
        public ReadOnlyAttribute(){
            
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public string header = string.Empty;
        public string footer = string.Empty;

        public TextAreaAttribute(string h = "", string f = ""){
            header = h;
            footer = f;
        }
    }
}
