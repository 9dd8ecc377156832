using System.Linq;
using UnityEngine;

/// <summary>
/// The bar of hair icons. It shows the icons that have a hairstyle for the baby's sex and hair
/// colour, and puts on the baby (in BabyData) the hairstyle or accessory chosen.
/// </summary>
public class HairBar : MonoBehaviour {
	public string babyDataString = "baby";

	protected HairIcon[] icons;

	protected BabyData babyData {
		get {
			return SwapScene.GetScene(this.transform).data[this.babyDataString].data as BabyData;
		}
	}

	/// <summary>
	/// The hair numbers of the baby's sex and hair colour, the extra ones included.
	/// </summary>
	public int[] setups {
		get {
			BabyData baby = this.babyData;
			int[][] hairs = baby.male ?
				new int[][] { baby.blackHairMale, baby.blondHairMale, baby.redHairMale, baby.brownHairMale } :
				new int[][] { baby.blackHairFemale, baby.blondHairFemale, baby.redHairFemale, baby.brownHairFemale };
			int[][] extras = baby.male ?
				new int[][] { baby.blackHairMaleExtra, baby.blondHairMaleExtra, baby.redHairMaleExtra, baby.brownHairMaleExtra } :
				new int[][] { baby.blackHairFemaleExtra, baby.blondHairFemaleExtra, baby.redHairFemaleExtra, baby.brownHairFemaleExtra };
			int color = baby.HairColor;
			return color < 0 ? new int[0] : hairs[color].Concat(extras[color]).ToArray();
		}
	}

	/// <summary>
	/// Icons without a hairstyle for the baby are hidden; the one the baby wears is checked.
	/// </summary>
	protected void Start() {
		this.icons = this.GetComponentsInChildren<HairIcon>(true).Where(i => i.setupIcon()).ToArray();
		foreach (HairIcon icon in this.GetComponentsInChildren<HairIcon>(true))
			icon.gameObject.SetActive(this.icons.Contains(icon));
		int hair = this.babyData.hairNumber;
		foreach (HairIcon icon in this.icons)
			foreach (ObjectViewerInfo info in icon.infos) {
				info.hairCurrent = !icon.additive && info.hairNumber == hair;
				info.hairAccessoryCurrent = icon.additive && info.hairNumber == hair;
			}
		this.refreshIcons();
	}

	protected void refreshIcons() {
		foreach (HairIcon icon in this.icons)
			icon.refreshIcon();
	}

	/// <summary>
	/// The baby wears info's hair: a hairstyle in place of the other hairstyles, an accessory (from
	/// an additive icon) in place of the other accessories. Any choice takes off the accessories.
	/// </summary>
	public void setupHair(ObjectViewerInfo info, HairIcon icon) {
		foreach (HairIcon i in this.icons)
			foreach (ObjectViewerInfo o in i.infos) {
				if (!icon.additive)
					o.hairCurrent = o == info;
				o.hairAccessoryCurrent = icon.additive && o == info;
			}
		this.babyData.HairNumber = info.hairNumber;
		this.refreshIcons();
	}

	/// <summary>
	/// Takes off the accessories: the baby wears its hairstyle again.
	/// </summary>
	public void RemoveAccessories() {
		ObjectViewerInfo hairstyle = null;
		foreach (HairIcon i in this.icons)
			foreach (ObjectViewerInfo o in i.infos) {
				o.hairAccessoryCurrent = false;
				if (o.hairCurrent)
					hairstyle = o;
			}
		if (hairstyle != null)
			this.babyData.HairNumber = hairstyle.hairNumber;
		this.refreshIcons();
	}
}
