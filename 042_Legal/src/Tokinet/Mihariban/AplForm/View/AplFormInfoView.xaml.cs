/*
 * Code-behind for a user control whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;


namespace Legal.Tokinet.Mihariban.AplForm.View
{
  /// <summary>
  ///  IDタブのView
  /// </summary>
  public partial class AplFormInfoView : UserControl
  {
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public AplFormInfoView()
    {
      InitializeComponent();
    }
  }


}
