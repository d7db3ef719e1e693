/*
 * A mail as the mail box holds it: the system mail received.
 */
using CYMEZO.Game;

namespace model.mail
{
    public class Mail
    {
        public SystemMail Data;

        public Mail(SystemMail data)
        {
            Data = data;
        }
    }
}
