/*
 * Holds six values with no logic of its own: each public property reads and writes its own private
 * field without checks, so a new instance has null strings and zero numbers until set.
 */
using System;

namespace SADesigner 
{
    public class SAObjectInfo
    {
        public int Class
        {
            get { return _class; }
            set { _class = value; }
        }
        /// <summary>
        /// Type works on the string field _typename, while the integer field _type is reached
        /// through Minortype.
        /// </summary>
        public string Type
        {
            get { return _typename; }
            set { _typename = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public int Minortype
        {
            get { return _type; }
            set { _type = value; }
        }
        public int DDID
        {
            get { return _ddid; }
            set { _ddid = value; }
        }
        /// <summary>
        /// Tag takes any object.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        private string _name;
        private int _type;
        private int _ddid;
        private string _typename;
        private int _class;
        private object _tag;
        public SAObjectInfo()
        {
        }
        

    }
}
