/*
 * Generic envelope pairing a code and info text with a payload of type T.
 */
namespace GalriVia.App.Model.Structure
{
    public class ResultModel<T>
    {
        public T data { get; set; }

        public int code { get; set; }

        public string info { get; set; }
    }
}
