/// <summary>
/// Texts of a Dialog, named after their keys in the language files (looked up by ToString()).
/// </summary>
public enum DialogTextTypes
{
	real_quit,
	real_sell,
	cont_prev,
	not_enough_gold,
	build_gold,
	update_with_gold,
	buy_slot,
	add_spin,
	double_bon,
	b_al,
	b_l3m,
	b_nh,
	b_w50
}
