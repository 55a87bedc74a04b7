using System;
using System.Xml.Serialization;
using System.Windows.Forms;

using Microsoft.Office.Interop.Visio;


namespace SADesigner
{
    public class StringValueInCell
    {
        // Sets the value of the cell using "StringToFormulaForString".
        public void SetCellValueToString(Microsoft.Office.Interop.Visio.Cell formulaCell, String newValue)
        {
            try
            {
                formulaCell.FormulaU = StringToFormulaForString(newValue);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        // Makes sure the string value is enclosed in double quotes and
        // single double quote characters in the inputValue string
        // are doubled.
        public static String StringToFormulaForString(String inputValue)
        {
            String returnValue = "";
            String quote = "\"";
            String doubleQuote= "\"\"";
            try
            {
                returnValue = inputValue == null ? String.Empty : inputValue;
                returnValue = returnValue.Replace(quote, doubleQuote);
                returnValue = quote + returnValue + quote;
            }
            catch (System.Exception)
            {
            }
            return returnValue; 
        }
    } // Class
}// Namespace
