/*
 * Carries a list of folder pairs and a message to handlers of a refresh event.
 */
using System;
using System.Collections.Generic;

using Renravik.Gaming.Utils.Yasm;

namespace Renravik.WinForms
{
    public delegate void RefreshEventHandler(object sender, RefreshEventArgs e);

    public class RefreshEventArgs : EventArgs
    {
        //*** MEMBERS ***
        private List<FolderPair> folderPairs;
        private string msg;

        //*** CONSTRUCTORS ***
        public RefreshEventArgs() : this( new List<FolderPair>(), string.Empty ) {} //*** END constructor

        /// <summary>
        /// Stores both arguments as given, null included; only the parameterless constructor
        /// guarantees an empty list and an empty message.
        /// </summary>
        public RefreshEventArgs(List<FolderPair> folderPairs, string message)
        {
            FolderPairs = folderPairs;
            Message = message;
        } //*** END constructor

        /// <summary>
        /// The list is returned by reference, so changes a handler makes to it are seen by the
        /// sender.
        /// </summary>
        public virtual List<FolderPair> FolderPairs
        {
            get { return folderPairs; }
            set { folderPairs = value; }
        } //*** END property FolderPairs
        
        public virtual string Message
        {
            get { return msg; }
            set { msg = value; }
        } //*** END property Message
    } //*** END class
} //*** END namespace
