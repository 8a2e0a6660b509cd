/// <summary>
/// 로딩 화면에 소개하는 용병 (load_merc)
/// </summary>
public class DataPPLMer {
	public static DataFormPPLMer[] list = null;
}
