/*
 * Creates a MonoBehaviour footer view, then binds a model of type U to it.
 */
using UnityEngine;

namespace BRAROTIA.Labs.UI.ListView
{
public interface IFooterBinder<T, U> where T : MonoBehaviour 
{
	T CreateView();
	void Bind(T view, U model);
}

}
