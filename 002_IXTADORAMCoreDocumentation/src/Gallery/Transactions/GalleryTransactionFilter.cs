/*
 * A command filter that accepts exactly the commands deriving from GalleryTransactionBase; any
 * other command, or null, is rejected.
 */
using IXTADOR.AM.Core.Runtime.Command;

namespace IXTADOR.AM.Core.Documentation.Gallery.Transactions
{
  public class GalleryTransactionFilter : ICommandFilter
  {
    #region ICommandFilter Members

    public bool Accept(ICommand cmd)
    {
      if(cmd is GalleryTransactionBase) return true;
      else return false;
    }

    #endregion

  }
}
