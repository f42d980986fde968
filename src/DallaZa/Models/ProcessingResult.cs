namespace DallaZa
{
    public class ProcessingResult
    {
        public bool Successfull { get; set; }
        public string Errors { get; set; }
    }
}
