// Once the page has loaded, asks the question that a page's confirm label shows; on yes, posts the
// form back with the label's hidden field set to "1" (the pages read DELETE_HIDDEN_FIELD /
// EDIT_HIDDEN_FIELD).
function stConfirm(labelId, fieldName) {
    window.addEventListener("load", function () {
        var label = document.getElementById(labelId);
        if (label && label.innerHTML != "" && confirm(label.innerText || label.textContent)) {
            var form = document.forms[0];
            form.elements[fieldName].value = "1";
            form.submit();
        }
    });
}
