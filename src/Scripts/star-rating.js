// Five stars for each element of class "stars" with a data-item product id: a click saves the
// score through SaveRatings.aspx?Score=S&Item=ID, then reloads the page to show the new average.
(function () {
    function star(item, score) {
        var link = document.createElement("a");
        link.href = "#";
        link.className = "star";
        link.title = score + " of 5";
        link.textContent = "\u2605";
        link.onclick = function () {
            var request = new XMLHttpRequest();
            request.open("GET", "SaveRatings.aspx?Score=" + score + "&Item=" + item);
            request.onload = function () { location.reload(); };
            request.send();
            return false;
        };
        return link;
    }

    function init() {
        var holders = document.querySelectorAll(".stars[data-item]");
        for (var i = 0; i < holders.length; i++) {
            for (var score = 1; score <= 5; score++) {
                holders[i].appendChild(star(holders[i].getAttribute("data-item"), score));
            }
        }
    }

    if (document.readyState === "loading") {
        document.addEventListener("DOMContentLoaded", init);
    } else {
        init();
    }
})();
