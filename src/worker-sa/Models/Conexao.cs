/*
 * Reads an INI file, decoded as Latin-1, from the path given in the app setting
 * "WorkerSA:caminhoIniWindows". It exposes values from the "SMART" section as static properties.
 * CarregarVariaveis must run before the properties are read: it parses the file, then LoadConfig
 * copies the values across. Any failure is rethrown as an ArgumentException that includes the
 * original message.
 */
using System;
using IniParser;
using IniParser.Model;
using System.Text;
using WorkerIntegracao;

namespace worker_sa.Entity
{
    public static class Conexao
    {
        public static IniData IniConfig { get; private set; }
        public static string ServerName { get; private set; }
        public static string UserName { get; private set; }
        public static string Password { get; private set; }
        public static string UserId { get; private set; }
        public static string Database { get; private set; }

        public static void CarregarVariaveis()
        {
            try
            {
                FileIniDataParser parser = new FileIniDataParser();
                
                string? iniPath = GerenciadorConfiguracoes.AppSetting["WorkerSA:caminhoIniWindows"];

                IniConfig = parser.ReadFile(iniPath, Encoding.Latin1);
                LoadConfig();
            }
            catch (Exception e)
            {
                throw new ArgumentException("Não foi possível ler o arquivo INI SMART em c:\\smart\\workerSA.ini \n- " + e.Message);
            }
        }

        private static void LoadConfig()
        {
            Console.WriteLine("Realizando leitura do arquivo ini..." );
            string serverName = IniConfig["SMART"]["ServerName"];
            string userId = IniConfig["SMART"]["LogId"];
            string pass = IniConfig["SMART"]["LogPass"];
            string eLogPass = IniConfig["SMART"]["ELogPass"];
            string userNameTMP = IniConfig["SMART"]["UserId"];
            string dataBase = IniConfig["SMART"]["DataBase"];

            Console.WriteLine( "Realizando ... " + serverName+", " + userId +", "+ userNameTMP+", "+ dataBase + " " );


            // An empty or missing ELogPass means LogPass is used as is; otherwise ELogPass is
            // decoded.
            string password = string.IsNullOrEmpty(eLogPass) ? pass : OfDecrypt(eLogPass);

            ServerName = serverName;
            // UserName takes the LogId key, while UserId below takes the UserId key.
            UserName = userId;
            Password = password;
            UserId = userNameTMP;
            Database = dataBase;
        }

        /// <summary>
        /// Each output character is the input character code minus the key character code at the
        /// same position, and the key repeats when it runs out. For example, input 'd' (100) with
        /// key 'a' (97) gives code 3.
        /// </summary>
        private static string OfDecrypt(string encrypted)
        {
            string key = "CHAVE_PLACEHOLDER";
            string result = "";
            int keyPosition = 1;
            int keyLength = key.Length;
            int encryptedLength = encrypted.Length;
            int position = 1;
            while (position <= encryptedLength)
            {
                // Right keeps the tail starting at 1-based position, and Asc takes its first
                // character, so this is the character at that position.
                int charCode = Asc(Right(encrypted, encryptedLength - position + 1));
                int keyCode = Asc(Right(key, keyLength - keyPosition + 1));
                charCode -= keyCode;
                result += (char)charCode;
                keyPosition++;
                if (keyPosition > keyLength)
                {
                    keyPosition = 1;
                }
                position++;
            }
            return result;
        }

        private static string Right(string str, int len)
        {
            // Returns the last len characters; a len larger than the string length throws.
            return str[(str.Length - len)..];
        }

        private static int Asc(string str)
        {
            return (str.ToCharArray()[0]);
        }
    }
}
