using UnityEngine;

/// <summary>
/// The help of a minigame: its pictures, one at a time. The button shows the first, a touch on a
/// picture (NextSlide) the next; after the last they hide and the button is released. Not actived,
/// it shows nothing.
/// </summary>
public class HelpSlides : MonoBehaviour {
	public GameObject[] slides;
	public bool actived = true;

	protected int current = -1;

	public void ButtonClicked() {
		if (!this.actived)
			return;
		if (this.current >= 0)
			this.slides[this.current].SetActive(false);
		this.current++;
		if (this.current < this.slides.Length)
			this.slides[this.current].SetActive(true);
		else
			this.stop();
	}

	public void stop() {
		if (this.current >= 0 && this.current < this.slides.Length)
			this.slides[this.current].SetActive(false);
		this.current = -1;
		this.GetComponent<ButtonInput>().unselect();
	}
}
