/*
 * Adds no fields, so the reply is read only through BaseResponse.
 */
namespace JuryApp.Core.Models
{
    public class ReportAbuseResponse : BaseResponse
    {
    }
}
