/*
 * ListOne groups ListTwo rows under an id, a title and a count kept as a string. Each ListTwo
 * holds a sort id and tag, a description, two position lists and two extra data strings;
 * ListDetail pairs a message with a sortId that is a string, unlike the int in ListTwo.
 */
using System.Collections.Generic;
using System.Windows;

namespace GalriVia.App.Model.Structure
{
    public class ListOne
    {
        public int id { get; set; }
        public string title { get; set; }
        public string num { get; set; }
        public List<ListTwo> list { get; set; }
    }

    public class ListTwo
    {
        public int sortId { get; set; }
        public string sortTag { get; set; }
        public string description { get; set; }
        public List<string> position1 { get; set; }
        public List<string> position2 { get; set; }
        public string addData1 { get; set; }
        public string addData2 { get; set; }
    }

    public class ListDetail
    {
        public string message { get; set; }
        public string sortId { get; set; }
    }

}
