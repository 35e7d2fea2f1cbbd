/*
 * Base for promotion popups: stores the index a caller sets and resolves it to a localized title,
 * empty when the promotion row is missing.
 */
using UnityEngine;
using Table;

public class UI_PackagePromotionPopupBase : MonoBehaviour
{
	protected int promotionIndex;

	public void SetPackagePromotionIndex(int promotionIndex)
	{
		this.promotionIndex = promotionIndex;
	}

	protected string GetPopupTitle()
	{
		var promotion = TableManager.Instance.packagePromotion.GetData((uint)promotionIndex);

		if(promotion != null)
		{
			return TableManager.Instance.GetLanguageString(promotion.TitleLangID);
		}

		return string.Empty;
	}
}
