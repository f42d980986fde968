/*
 * Outcome of a processing step: a success flag and error text.
 */
namespace DallaZa
{
    public class ProcessingResult
    {
        public bool Successful { get; set; }
        public string Errors { get; set; }
    }
}
