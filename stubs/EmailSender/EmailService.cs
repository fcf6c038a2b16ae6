// Stand-in for the EmailSender library (not available): the project only registers these types and calls
// no member, so both are empty.
namespace EmailSender
{
    public interface IEmailService
    {
    }
}

namespace EmailSender.Smtp
{
    public class SmtpEmailService : IEmailService
    {
    }
}
