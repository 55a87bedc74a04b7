/*
 * A plain record describing a server connection: its name, its type, its server and whether it has
 * been verified.
 */
using System;

namespace SADesigner
{
        public class SAConnection
        {

            #region Fields

            private string _name;
            private string _type;
            private string _server;            
            /// <summary>
            /// Until they are assigned, the strings are null and the verified flag is false.
            /// </summary>
            private bool _verified;
            
            #endregion

            #region Public Properties

            public string Name

            {

                get

                {

                    return _name;

                }
                set

                {

                    // Each setter returns early when the new value equals the current one. Strings
                    // are compared by value here, and no events or other effects follow, so the
                    // early return only skips an assignment that would change nothing.
                    if (_name == value)

                        return;

                    _name = value;

                }
            }

            public string Type

            {

                get

                {

                    return _type;

                }
                set

                {

                    if (_type == value)

                        return;

                    _type = value;

                }
            }

            
            public string Server

            {

                get

                {

                    return _server;

                }
                set

                {

                    if (_server == value)

                        return;

                    _server = value;

                }
            }


            public bool Verified
            {

                           get
                        { return _verified; }

                           set
                           {

                               if (_verified == value)

                                   return;

                               _verified = value;

                           }
            }


            #endregion
            }
       }
