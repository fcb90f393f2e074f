/*
 * Contract for awaitable dialogs, covering messages, checkbox and yes/no questions, and input and
 * password prompts, plus synchronous file dialogs that return success and pass the chosen file
 * name back through an out parameter.
 */
using ALVATIA.Map;
using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
   public interface IMessageBoxService
   {
      
      Task Show(string message, string title, int fontSize = 0);

      
      Task<bool> ShowCheckbox(string message, string title);

      
      Task<bool> ShowQuestion(string message, string title);

      
      /// <summary>
      /// The nullable bool allows a third result besides true and false.
      /// </summary>
      Task<bool?> ShowQuestionCancel(string message, string title);

      
      Task<string> ShowInput(string text, string caption, string initialText);

      
      Task<string> ShowPassword(string text, string caption, string initialText);

      bool SaveFileDialog(out string aFileName, GPX aGpx);

      bool OpenFileDialog(out string aFileName);
   }
}
