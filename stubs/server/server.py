# Stand-in for the game's two web servers and for the three outside services NetworkManager asks, on 127.0.0.1:8765.
# The stock static file server serves this folder (the review-switch config and the more-games list); every answer
# carries its Date header (the time service). /ip answers the caller's address as plain text (the address service);
# /xml/ADDRESS answers ip-api's XML form with the country that geoip.txt gives ADDRESS (a geo-IP stand-in).
import http.server
import os

HERE = os.path.dirname(os.path.abspath(__file__))


def lookup(address):
    with open(os.path.join(HERE, "geoip.txt")) as table:
        for line in table:
            fields = line.split(None, 2)
            if len(fields) == 3 and fields[0] == address:
                return fields[1], fields[2].strip()
    return None


class Handler(http.server.SimpleHTTPRequestHandler):
    def __init__(self, *args, **kwargs):
        super().__init__(*args, directory=HERE, **kwargs)

    def do_GET(self):
        if self.path == "/ip":
            self.answer("text/plain", self.client_address[0])
        elif self.path.startswith("/xml/"):
            address = self.path[len("/xml/"):]
            found = lookup(address)
            if found:
                fields = "<status>success</status><country>%s</country><countryCode>%s</countryCode>" % (found[1], found[0])
            else:
                fields = "<status>fail</status><message>invalid query</message>"
            self.answer("text/xml", '<?xml version="1.0" encoding="UTF-8"?>\n<query>%s<query>%s</query></query>\n' % (fields, address))
        else:
            super().do_GET()

    def answer(self, kind, body):
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    http.server.ThreadingHTTPServer(("127.0.0.1", 8765), Handler).serve_forever()
