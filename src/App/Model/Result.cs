/*
 * One row of a results list: file, status text, description, error message and success flag.
 */
namespace MisaLin.App.Model
{
    public class Result
    {
        public string Status { get; set; }
        public string Description { get; set; }
        public string Asset { get; set; }
        public string ExceptionMessage { get; set; }
        public bool IsSuccess { get; set; }
    }
}
